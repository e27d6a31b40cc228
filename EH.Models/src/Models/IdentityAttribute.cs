/*
 * Marks a class with the identity document kind it stores; at most one per class, fixed at
 * construction.
 */
using System;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum IdentityDocType
    {
        User
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class IdentityDocTypeAttribute : Attribute
    {
        public IdentityDocType DocType { get; }
        public IdentityDocTypeAttribute(IdentityDocType type)
        {
            DocType = type;
        }
    }
}
