/*
 * Declares an attribute that can be placed on a property at most once and carries a single string,
 * which code can read back through reflection.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using CYLAREX.EDIUS.Hub.Models;
using Microsoft.Extensions.Logging;
using CYLAREX.EDIUS.Hub.Exceptions;
using Microsoft.Extensions.Logging.Abstractions;

namespace CYLAREX.EDIUS.Hub.Models
{
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false)]
    public class AlternateSortKeyAttribute : System.Attribute
    {
        /// <summary>
        /// Holds the constructor argument as given; null is accepted.
        /// </summary>
        public string altSortKey;

        public AlternateSortKeyAttribute(string sortKey)
        {
            altSortKey = sortKey;
        }
    }
}
