/*
 * Makes sure a remote FTP folder path exists. It lists Host+middleString with NLST, and when the
 * server answers that the file is unavailable it creates each path level in turn with MKD.
 * Failures of individual MKD calls are ignored. The method returns false only when the NLST
 * request throws an exception other than WebException.
 */
using System;
using System.Net;
using System.Windows;

namespace BrareNor
{
    public static class ftpUploadUtil
    {
        public static bool createFolder(string Host, string middleString)
        {
            FtpWebRequest request = BrareNor.BelbeLixer.CreateRequest(Host + middleString, "NLST");

            try
            {
                using (request.GetResponse())
                { }
            }
            catch (WebException ex)
            {
                // Any other WebException status, and any other protocol reply code, falls through
                // and is reported as success.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = (FtpWebResponse)ex.Response;
                    if (response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                    {
                        response.Close();

                        // 존재하지 않는 폴더 생성
                        string[] allFolder = middleString.Split(new char[] { '/' });
                        // Example: middle "up/a/b/" issues MKD on Host+"up", then Host+"up/a",
                        // then Host+"up/a/b". Empty segments from leading or trailing slashes are
                        // skipped, and the first segment is joined to Host with no separator.
                        string folderLink = null;
                        foreach (var each in allFolder)
                        {
                            if (!string.IsNullOrEmpty(each))
                            {
                                if (folderLink == null)
                                    folderLink = Host + each;
                                else
                                    folderLink = folderLink + "/" + each;

                                FtpWebRequest c_inner = BrareNor.BelbeLixer.CreateRequest(folderLink, "MKD");
                                WebResponse result = null;
                                // An MKD error, for example on a level that already exists, is
                                // swallowed so that deeper levels are still tried.
                                try
                                {
                                    result = (FtpWebResponse)c_inner.GetResponse();
                                }
                                catch
                                { }
                                finally
                                {
                                    if (result != null)
                                        result.Close();
                                }
                            }
                        }
                    }
                    else
                    {
                        response.Close();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

    }

}
