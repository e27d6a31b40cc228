/*
 * Two handlers with the RequestHandler signature. Each reacts only to its own command, splits the
 * value at commas and passes the pieces to a new EHToast.
 */
using System;

namespace JobMonitorExeWithHTML
{
    public delegate void DelegateString2Hander(string title, string text);
    public class toastMessage
    {
        public static void ErrorToast(string cmd, string value)
        {
            if (cmd == "toastError")
            {
                string[] param = value.Split(',');
                var toast = new EHToast();
                // Uses the first and third pieces; the second is skipped.
                toast.ShowErrorInfo(param[0], param[2]);
            }
        }
        public static void ShowToast(string cmd, string value)
        {

            if (cmd == "toast")
            {

                string[] param = value.Split(',');
                var toast = new EHToast();
                // The last argument is true only when the first piece is non-empty.
                toast.ShowToast(param[0], param[1], param[2], null, !string.IsNullOrEmpty(param[0]));

            }
        }

    }
}
