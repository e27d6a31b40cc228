/*
 * Looks up the shell command line associated with the given association string, for example a file
 * extension. It calls AssocQueryString twice: first to learn the needed length, then to fill a
 * buffer of that size.
 */
using System.Text;
using Microsoft.Win32;
using Days.Tools;

namespace Days.ClientApplication
{
  public class FileAssociation
  {
    public FileAssociation()
    {}

    public string Get(string str)
    {
      uint pcchOut = 0;
      NativeMethods.AssocQueryString(Assoc.ASSOCF.NOTRUNCATE, Assoc.ASSOCSTR.COMMAND, str, null, null, ref pcchOut);
      var pszOut = new System.Text.StringBuilder((int)pcchOut);
      NativeMethods.AssocQueryString(Assoc.ASSOCF.NOTRUNCATE, Assoc.ASSOCSTR.COMMAND, str, "open", pszOut, ref pcchOut);
      return pszOut.ToString();
    }
  }
}
