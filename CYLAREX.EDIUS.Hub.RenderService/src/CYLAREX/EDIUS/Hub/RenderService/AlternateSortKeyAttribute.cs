/*
 * Declares an attribute that attaches one alternate sort-key string to a property, at most once
 * per property.
 */
using System;

namespace CYLAREX.EDIUS.Hub.RenderService
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class AlternateSortKeyAttribute : Attribute
    {
        public string altSortKey;

        public AlternateSortKeyAttribute(string sortKey)
        {
            altSortKey = sortKey;
        }
    }
}
