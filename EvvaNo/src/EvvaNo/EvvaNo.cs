/*
 * Reports a plug-in type name by appending one fixed string to the caller's list.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvaNo
{
    public class EvvaNo
    {
        public EvvaNo()
        {
        }
        public void GetPlugInType(ref List<string> list)
        {
            list.Add("CalbeVan.LrdFacebook");
        }
    }
}
