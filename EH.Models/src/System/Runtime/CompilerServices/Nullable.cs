    namespace System.Runtime.CompilerServices
    {
        using System;

        /// <summary>Indicates that compiler support for a particular feature is required for the location where this attribute is applied.</summary>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
#if SYSTEM_PRIVATE_CORELIB
        public
#else
    internal
#endif
        sealed class NullableAttribute : Attribute
        {
            public readonly byte[] NullableFlags;

            /// <summary>Initializes the attribute with a single non-default byte value.</summary>
            public NullableAttribute(byte value)
            {
                NullableFlags = new byte[] { value };
            }

            /// <summary>Initializes the attribute with the specified array of non-default byte values.</summary>
            public NullableAttribute(byte[] value)
            {
                NullableFlags = value;
            }
        }

        /// <summary>Indicates whether reference types whose use is restricted in some way are in a "nullable" context.</summary>
        /// <remarks>It could be used as well to communicate metadata for some other feature, if need be.</remarks>
        [AttributeUsage(AttributeTargets.Class | AttributeTargets.Delegate | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
#if SYSTEM_PRIVATE_CORELIB
        public
#else
    internal
#endif
        sealed class NullableContextAttribute : Attribute
        {
            public readonly byte Flag;

            /// <summary>Initializes the attribute with the specified non-default byte values.</summary>
            public NullableContextAttribute(byte value)
            {
                Flag = value;
            }
        }
    }
