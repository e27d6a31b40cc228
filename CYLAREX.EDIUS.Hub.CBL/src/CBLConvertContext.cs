/*
 * Carries the conversion options and the CAU flag through each converter call; the copy
 * constructor lets a caller clone a context and change one setting.
 */
namespace CYLAREX.EDIUS.Hub.CBL
{
    public struct CBLConvertContext
    {
        public CBLConvertContext()
        {
            this.Options = CBLConvertOptions.Default;
            this.CAU = false;
        }
        public CBLConvertContext(CBLConvertContext s)
        {
            this.Options = s.Options;
            this.CAU = s.CAU;  
        }

        public CBLConvertOptions Options { get; set; }
        public bool CAU { get; set; }

        public static CBLConvertContext Default = new CBLConvertContext();

    }
}
