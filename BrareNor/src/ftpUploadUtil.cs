/*
 * Makes sure a remote FTP folder exists before files are written into it. It lists the folder
 * first, and when the server answers "file unavailable" it creates each level of the path in turn
 * with MakeDirectory.
 */
using BelbeLix.Properties;
using System;
using System.Net;
using System.Windows;

namespace BrareNor
{
    /// <summary>
    /// Utilities for the FTP Upload.
    /// </summary>
    public static class ftpUploadUtil
    {
        /// <summary>
        /// Creates the folder.
        /// </summary>
        /// <param name="Host">The host.</param>
        /// <param name="middleString">The middle string.</param>
        /// <returns></returns>
        public static bool createFolder(string Host, string middleString)
        {
            // A successful directory listing is used as proof that the folder exists.
            FtpWebRequest ftpRequest = BelbeLixer.CreateRequest(Host + middleString, WebRequestMethods.Ftp.ListDirectory);

            try
            {
                // The response is only opened and disposed; its content is never read.
                using (FtpWebResponse ftpResponse = (FtpWebResponse)ftpRequest.GetResponse())
                {
                }
            }
            catch (WebException ex)
            {
                // ProtocolError means the server sent an FTP reply whose status can be inspected.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    FtpWebResponse response = (FtpWebResponse)ex.Response;
                    // FTP status 550 means the folder could not be listed and is taken as missing.
                    if (response.StatusCode ==
                        FtpStatusCode.ActionNotTakenFileUnavailable)
                    {
                        response.Close();

                        // Example: middleString "a/b/" splits into "a", "b" and "" and creates
                        // Host+"a", then Host+"a/b", skipping the empty piece.
                        string[] folders = middleString.Split('/');
                        string path = null;
                        foreach (var folder in folders)
                        {
                            if (String.IsNullOrEmpty(folder)) continue;

                            path = (path == null) ? Host + folder : path + "/" + folder;

                            FtpWebRequest reqFTP =
                                BelbeLixer.CreateRequest(path, WebRequestMethods.Ftp.MakeDirectory);

                            WebResponse res = null;
                            // A failed MakeDirectory, such as for a level that already exists, is
                            // ignored and the next level is tried.
                            try
                            {
                                res = reqFTP.GetResponse();
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (res != null)
                                    res.Close();
                            }
                        }
                    }
                    else
                    {
                        // Other FTP replies only close the response and fall through to return
                        // true.
                        response.Close();
                    }
                }
            }
            catch
            {
                // Only exceptions other than WebException reach this handler and return false.
                return false;
            }

            // Reached after a successful listing and after every WebException, whatever its
            // status.
            return true;
        }
    }
}
