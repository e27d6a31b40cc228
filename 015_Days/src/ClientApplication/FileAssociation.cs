using System.Text;
using Microsoft.Win32;

namespace Days.ClientApplication
{
  public class FileAssociation
  {
    public FileAssociation()
    {}

    /// <summary>
    /// Calls AssocQueryString twice, first with no buffer to get the required length and then to
    /// fill it. The first call passes a null verb and the second passes "open", so the two results
    /// can differ.
    /// </summary>
    public string Get(string str)
    {
      uint pcchOut = 0;
      NativeMethods.AssocQueryString(NativeMethods.ASSOCF.NoTruncate, NativeMethods.ASSOCSTR.Command, str, null, null, ref pcchOut);
      var pszOut = new System.Text.StringBuilder((int)pcchOut);
      NativeMethods.AssocQueryString(NativeMethods.ASSOCF.NoTruncate, NativeMethods.ASSOCSTR.Command, str, "open", pszOut, ref pcchOut);
      return pszOut.ToString();
    }
  }
}
