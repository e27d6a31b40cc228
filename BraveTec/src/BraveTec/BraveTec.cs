/*
 * Adds one fixed plug-in type name to a list that the caller supplies.
 */
using System.Collections.Generic;

namespace BraveTec
{
    public class BraveTec
    {
        public BraveTec()
        {
        }

        /// <summary>
        /// Adds to the list without checking for duplicates, and a null list throws.
        /// </summary>
        public void GetPlugInType(ref List<string> list)
        {
            list.Add("SyvaTra.LrdVimeo");
        }
    }
}
