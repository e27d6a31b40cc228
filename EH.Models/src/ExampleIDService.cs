/*
 * Returns ids taken from fixed lists instead of generating new ones, with one list for each kind
 * of id. Each CreateNew method pops the next value from its own static Pool, so the id a call gets
 * depends only on how many calls of that kind came before it in the process. Pool cycles through
 * its list using a modulo index. Pool2 walks the same list but throws after the last id instead of
 * starting over.
 */
namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// 設計書と一致させるためのIDサービス
    /// </summary>
    public class ExampleIDService : IDService
    {
        /// <summary>
        /// Hands out the fixed ids in order and wraps around after the last one. Shared static
        /// state is not synchronised.
        /// </summary>
        protected class Pool
        {
            /// <summary>
            /// The array order fixes the sequence that pop returns. An empty array makes pop throw,
            /// because an integer modulo by a Length of zero raises a DivideByZeroException.
            /// </summary>
            protected readonly string[] ids;
            /// <summary>
            /// Counts every pop and is never wrapped back itself. The index is this count modulo
            /// Length. With 3 ids, calls 0 to 4 use indexes 0, 1, 2, 0 and 1.
            /// </summary>
            protected int next = 0;
            /// <summary>
            /// The array reference is stored as passed, so a later change to the caller's array
            /// changes what pop returns.
            /// </summary>
            public Pool(string[] ids)
            {
                this.ids = ids;
            }
            public virtual string pop()
            {
                // The post-increment reads next before advancing it. The first call therefore uses
                // index 0, and the next call moves on to index 1.
                return ids[next++ % ids.Length];
            }
        }
        /// <summary>
        /// Shares the next counter through its protected access. This lets the override read the
        /// count that base.pop advances.
        /// </summary>
        protected class Pool2 : Pool
        {
            /// <summary>
            /// Because of params, the ids can be listed directly as arguments or passed as one
            /// array.
            /// </summary>
            public Pool2(params string[] ids) : base(ids)
            {
            }
            /// <summary>
            /// Same order as Pool, but it throws once every id has been handed out instead of
            /// wrapping.
            /// </summary>
            public override string pop()
            {
                // After Length pops, next equals Length exactly. Because this check throws before
                // any wrap can happen, next never goes past Length, so equality is enough. With 2
                // ids, the third call throws.
                if (this.next == this.ids.Length)
                    throw new Exception();

                // Here next is below Length, so the modulo inside base.pop leaves the index
                // unchanged. base.pop also advances the counter.
                return base.pop();
            }
        }

        /// <summary>
        /// Fixed sample ids. The order of the list determines which id each call returns.
        /// </summary>
        private static Pool assetIds = new([
            "0e007bf7957a44cc99b8d881a9eab488",
            "9d175ffb16ee4035b31f758ba3135867",
            "df3d6165601d49b4a46849878bd07849",
            "36cd931833bc4fccb7913e49c161e4c9",
            "2b10481c2f0f43748eefc1fba4b12dd5",
            "a81eda077a1043a99e10142ec4982455",
            "dda733868de94e07903a110cc2e1944e",
            "3c1ffbfc908241c0bce690e047ae2dd8",
            "41f92f79b66c431898e8c3364114fb8e",
            "4051178216af4120b6fe33fefc88b9ed",
            "6e9d01d170ce485383c7d03a64375cfb",
            "6adf798fa12244dd87be52ae28d4c075",
            "2ce3fcd9b832481b916861c02178e794",
            "f29e7eb6f5994aa98888baf505dcbcfc",
            "d43c8353b643476e85ce994e4b47fae8",
            "d170c8b1393e4ab590e1dc15f1ea90cd",
            "abca5ba0ea244e07986e735998b9975a",
            "278ad4cebab8468898a2e8fdd7b2dd4d",
            "db785347009c45f69234f88add3d5676",
            "294f6ed758634753ba0ab24436937fe0",
            "1986c257afd345129b2493034b76c7aa",
            "f23c6a8c6c044dc8b6752860bbd8e1da",
            "974361e8250a4c45b9dea05ad532eabb",
            "f9a79d5b6d5e481caa236d3e93a0006f",
            "62a1aa625f774544bbd8953b7fda16ca",
            "84621eb9533b46f5bc83b5496c536643",
            "f5b701e058c145289aefc2cb189916fa",
            "d28334bceefa4f7c97835bdea4ae04aa",
            "b79aca797ebc413d8adf03b0071b4cc5",
            "781a3839441c445f8823b35310539586",
            "68ddf6f6c89741cea283eef0459df39a",
            "726140ed90b94080a32b5a8f8d0951e8",
            "d62e0edcaa0942a38c6a6af39471a8c8",
            "5408da79826a449b8b86bc8ae9b92532",
            "97b94c3d4c1740c8b9c0f64ae4751f76",
            "09efeb9a7cef4c81b9642f082971cae3",
            "f1dae754157f4d1c9c4ea3adcc26693e",
            "825a4e7e02d341899f248bea1441577f",
            "fa8c742c61764a1fb46ef7acba8a0e77",
            "314072fb4b9146ad94b9f6ddfe9e8dbb",
            "0721c9d0a2454c1ba985512565bf09fe",
            "fbea2324703f4525bbbdfd416b2095ce",
            "7bec93bb4e2743d683737131eb0a5f3f",
            "f0889fb419f244378c7932c57b51d7aa",
            "0c5be4519aa04b2ba06237f7dd005b98",
            "496112e28f13460783f65d69cf858c47",
            "bf3fe9cae30f4438827fbad0856bf008",
            "f399b5060b83486f9c936460947efc0c",
            "d1edae6d5f3b4e6c8c5b1dc7192269fc",
            "03ec2af4b6c54861b934edf99a4bc6cc",
            "c4bf9d81a14949d1beac730d1a4a8845",
            "e473c68660f643909ba883ff2ad7a534",
            "b509b59d77be4b1088422c673418b1dc",
            "93d89381f8b646b88baa4b6a170f2e95",
            "e87bc18f704b41be8d8f879d998c9caf",
            "9e148a61cc504a29af858270a616d8ca",
            "8fd4329a3bc74dc9b97a849cbe1cc0f4",
            "9e8bb830ada446b9aec9f5beb2779037",
            "4552a7b7535e48859724f64834739b02",
            "0c0edfb84e034f09a244822e727eb526",
            "819bfd0ac544499e94f2a91cce6fa439",
            "64971d394c804d229dc7a1df82158337",
            "7110bc12049e48c08c1b57241d7259d7",
            "04caab3a133e43cf8f39a4aa2f668997",
            "3f83ee90bc2744a88285439cdacc62bc",
            "7632b2f3fb7946dc9c147c10e11f3fa2",
            "5c459221b7f04832b48c96de09b99310",
            "c05103678839486c9bfd6e50ef9ac467",
            "13324374ce764918a7b5fbe93330b840",
            "f060b2fe69004bcb8666cbae3791c040",
            "1b0f05f1859442b1a71b1e8c4b0b1e91",
            "cd2b50ce2063405c9897a2e3224b24b6",
            "c9ef7b7eb3d643b4ba5f67342b3d5292",
            "383ec573004243ec9f233fe2cd2039d2",
            "770281c6f05344b298790c5409f055ba",
            "d671938843ee45448bf747a0b9dd4cf4",
            "0b6b084386884cc5b0bd2b570d531bf3",
            "4e16530e9a1247eca468e7361007ea16",
            "56e5851c7d2d45e59001cd787e7f23fb",
            "faeb83083aa746a29669c81d345c7b56",
            "c480e7b7b59742d9a96f3de477a4ed6e",
            "7c0859fe2ffa45bd89a426deaa580c2f",
            "53007d91f8774187bfee017aa46f99c4",
            "c480443d0d6747b7b875e893e91deb55",
            "7f50d23b387344dba391021e3824945a",
            "47a27206e3b94a08ae333341a151cb79",
            "7cb5b29e68e04174a769adb2b01a4702",
            "584a1c6dde3542799e67c2fb2c999b69",
        ]);
        /// <summary>
        /// Two entries: the third association id is the same as the first.
        /// </summary>
        private static Pool assocIds = new([
            "a3360ef3a2f94847b432dc85d0223c8a",
            "6554256c7c8a4964af80e2b32ad02326",
        ]);
        /// <summary>
        /// Eleven entries: the twelfth clip id starts the list over at the first one.
        /// </summary>
        private static Pool clipIds = new([
            "a4be7c3e3cba4aa1b5f356667c199ace",
            "2ef61ea177154fac8841e851db377854",
            "0346e8ffcc6749ee8b28c7acda2ee35c",
            "f251227646d6403f8e573c3d071bb7ce",
            "1967dc3fd47b41beb25817718412fae4",
            "d0cb59b7e3c4499182b8b79570709a46",
            "80c17ab6218d4058aa564973a1d6fcc0",
            "eb3a809795b349058ad482b90504dba7",
            "85f1d49a67074ac4acd18073288592fe",
            "bc8be2931130439ba431f2e3b2b32ac0",
            "daf5dd2c731d44a5bccf9ffffd8eb9c9",
        ]);
        /// <summary>
        /// One entry: next modulo 1 is always 0, so every marker id returned is the same string.
        /// </summary>
        private static Pool markerIds = new([
            "3eb1da05d93f4357947bf0603fafbb27",
        ]);
        /// <summary>
        /// Three entries: attachment ids repeat from the fourth call onward.
        /// </summary>
        private static Pool attachIds = new([
            "4d41a71a28364d34835bebed3385ce95",
            "8788101fa7b3410989f729a7487a2174",
            "f8e3c44b321644cf8597434dc67a65b5",
        ]);
        /// <summary>
        /// Five entries: job ids repeat from the sixth call onward. This pool is separate from the
        /// pools behind the overrides.
        /// </summary>
        private static Pool jobIds = new([
            "d6516fdae9784a46942d4e5d4d3f5f52",
            "ad3cd032ffd2406e9d36aa12ece5490e",
            "b9cb0bbcf7d44f70bef0386f94bb0d09",
            "ffd0e9d366a84795b5477008cb9392f5",
            "6c2e75be130942a28a085cb172aaadbb",
        ]);
        /// <summary>
        /// Each override draws from its own static pool, so the sequence continues across
        /// instances.
        /// </summary>
        public override string CreateNewAssetID() =>
            assetIds.pop();
        /// <summary>
        /// Every id kind has its own counter, so creating clips does not shift which asset or
        /// association id comes next.
        /// </summary>
        public override string CreateNewAssociationID() =>
            assocIds.pop();
        public override string CreateNewClipID() =>
            clipIds.pop();
        public override string CreateNewMarkerID() =>
            markerIds.pop();
        public override string CreateNewAttachmentID() =>
            attachIds.pop();
        /// <summary>
        /// Not an override. It is reachable only through an ExampleIDService reference.
        /// </summary>
        public string CreateNewJobID() =>
            jobIds.pop();
    }
}
