/*
 * Uploads local files to an FTP server, either one file (SingleFileUpload) or a list
 * (MultiFileUplaod), under a remote folder built from Host, middleString and, optionally, each
 * file's path relative to a local root. Callers set the host, folder and flags with SetParameter,
 * then SetFileVector and SetRootFolder, before calling Upload. Upload ensures the remote folder
 * exists through ftpUploadUtil.createFolder, strips invalid characters from folder and file names,
 * and probes for an existing remote file so the user can decline an overwrite. It then streams the
 * file in 256 KiB chunks, calling the progress callback per chunk and checking the caller's cancel
 * flag between chunks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows;

namespace BrareNor 
{
    /// <summary>
    /// FtpUploadBase
    /// </summary>
    public class FtpUploadBase
    {
        /// <summary>
        /// When true, SingleFileUpload appends the file's folder relative to rootString to
        /// middleString; MultiFileUplaod always does this and ignores the flag.
        /// </summary>
        protected bool bIsCheck;

        /// <summary>
        /// Passed unchanged to the progress callback on every chunk by MultiFileUplaod.
        /// </summary>
        protected ulong totalByte;

        /// <summary>
        /// Prefix of every remote URI; it is concatenated with no separator added, so it must
        /// already end with a slash.
        /// </summary>
        protected string Host = string.Empty;

        /// <summary>
        /// Remote folder under Host; the multi upload appends a subfolder and "/" to it, so it is
        /// expected to end with a slash or be empty.
        /// </summary>
        protected string middleString = string.Empty;

        /// <summary>
        /// Local path prefix removed from each file path to get the relative subfolder.
        /// </summary>
        protected string rootString = string.Empty;

        protected const string SlashString = "/";

        /// <summary>
        /// Shared 256 KiB transfer buffer, reused for every chunk and every file of an upload.
        /// </summary>
        protected byte[] buffer = new byte[1024 * 256];

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="middle">The middle.</param>
        /// <param name="bCheck">if set to <c>true</c> [b check].</param>
        /// <param name="size">The size.</param>
        public void SetParameter(string host, string middle, bool bCheck, ulong size) 
        {
            // Only stores values that Upload reads later, so it must run before Upload.
            Host= host;
            bIsCheck=bCheck;
            middleString = middle;
            totalByte = size;
        }
    }

    /// <summary>
    /// SingleFileUpload
    /// </summary>
    /// <seealso cref="BrareNor.FtpUploadBase" />
    /// <seealso cref="BrareNor.IFtpUplaod" />
    public class SingleFileUpload : FtpUploadBase , IFtpUplaod
    {
        /// <summary>
        /// Full local path of the one file to send.
        /// </summary>
        private String UploadFile = string.Empty;

        /// <summary>
        /// Gets the single file.
        /// </summary>
        /// <returns></returns>
        public bool GetSingleFile()
        {
            // True tells callers this uploader handles exactly one file.
            return true;
        }

        /// <summary>
        /// Sets the file vector.
        /// </summary>
        /// <param name="list">The list.</param>
        public void SetFileVector(List<string> list)
        {
            // Only the first element is kept and the rest are ignored; an empty list throws
            // ArgumentOutOfRangeException.
            UploadFile = list[0];
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="middle">The middle.</param>
        /// <param name="bCheck">if set to <c>true</c> [b check].</param>
        /// <param name="size">The size.</param>
        public new void SetParameter(string host, string middle, bool bCheck, ulong size)
        {
            // Hides the base method but only forwards to it, so both behave alike.
            base.SetParameter(host, middle, bCheck, size);
        }

        /// <summary>
        /// Sets the root folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public void SetRootFolder(String folder)
        {
            rootString = folder;
        }

        /// <summary>
        /// Uploads the specified fs.
        /// </summary>
        /// <param name="fs">The fs.</param>
        /// <param name="bIndCancel">if set to <c>true</c> [b ind cancel].</param>
        /// <param name="bCancel">if set to <c>true</c> [b cancel].</param>
        /// <param name="act">The act.</param>
        /// <returns></returns>
        public string Upload(ref FileStream fs, ref bool bIndCancel, ref bool bCancel, Action<ulong> act)
        {
            // Every exception is rethrown unchanged; the try only groups the steps.
            try
            {
                FileInfo fileInf = new FileInfo(UploadFile);

                if (bIsCheck)
                {
                    // Example: UploadFile @"C:\root\sub\a.txt" with rootString @"C:\root" gives
                    // "/sub/a.txt" after the slash swap.
                    string rootFullPath = UploadFile.Replace(rootString, string.Empty);
                    rootFullPath = rootFullPath.Replace(@"\", "/");

                    int ind = rootFullPath.IndexOf(SlashString);
                    if (ind != -1)
                    {
                        // Continuing the example: ind is 0, so Substring(1, 10 - 5 - 1) takes
                        // "sub/", which is appended to the field itself rather than a copy. For a
                        // file directly under the root, "/a.txt" gives Substring(1, 0), which is
                        // empty.
                        middleString = middleString + rootFullPath.Substring(ind ==0 ? 1 : 0, rootFullPath.Length - fileInf.Name.Length - 1);
                    }
                }

                char[] parkInvalid = Path.GetInvalidPathChars();
                string tmpMidStr = middleString;
                if (tmpMidStr.IndexOfAny(parkInvalid) >= 0)
                {
                    // Removes every invalid path character one at a time by folding Replace over
                    // the array.
                    tmpMidStr = parkInvalid.Aggregate(tmpMidStr, (s, p) => s.Replace(p.ToString(), string.Empty));
                }

                // The remote folder must exist or be created before the upload request, or the
                // call fails with a plain Exception.
                if (ftpUploadUtil.createFolder(Host, tmpMidStr) == false)
                {
                    throw new Exception();
                }

                // A path with no file name returns an empty result before any transfer is made.
                if (String.IsNullOrEmpty(fileInf.Name))
                {
                    return fileInf.Name;
                }

                string newFileNname = string.Empty;
                char[] fileInvalid = Path.GetInvalidFileNameChars();
                // Invalid path characters decide whether to clean the name, but the cleaning
                // itself strips the broader set of invalid file-name characters.
                if (fileInf.Name.IndexOfAny(parkInvalid) >= 0)
                {
                    newFileNname = fileInvalid.Aggregate(fileInf.Name, (s, p) => s.Replace(p.ToString(), string.Empty));
                }
                else
                {
                    newFileNname = fileInf.Name;
                }

                // A size query on the destination serves as an existence probe; a positive
                // ContentLength means a non-empty file is already there.
                FtpWebRequest requestFtp = BelbeLixer.CreateRequest(Host + tmpMidStr + newFileNname, WebRequestMethods.Ftp.GetFileSize);

                try
                {
                    // Set inside the dispatcher callback and copied out afterwards, because the
                    // lambda cannot write the ref parameter.
                    bool bCan = false;
                    using (FtpWebResponse response = (FtpWebResponse)requestFtp.GetResponse())
                    if (response.ContentLength > 0)
                    {
                        // The dialog is built on the UI thread, and Invoke blocks until the lambda
                        // returns, so bCan is final on the next line.
                        Application.Current.Dispatcher.Invoke((Action)(() =>
                        {
                            Days.JalveRio.GarsavelMessageBox wnd = new Days.JalveRio.GarsavelMessageBox
                                (BelbeLix.Properties.Resources.RES_strApplicationName,
                                 BelbeLix.Properties.Resources.RES_v04_strWarning,
                                 BelbeLix.Properties.Resources.RES_v04_strWarningSameFile +
                                 System.Environment.NewLine + "  " + newFileNname,
                                 System.Drawing.SystemIcons.Question,
                                 MessageBoxButton.YesNo, string.Empty,
                                 BelbeLix.Properties.Resources.Culture, null, null, true);

                            wnd.Show();
                            // Only an explicit false answer marks the upload as declined; true or
                            // null lets it proceed.
                            if (wnd.DialogResult == false)
                            {
                                bCan = true;
                            }
                        }
                                  ));
                        // Reports the decision through the caller's flag, which is also read
                        // below.
                        bIndCancel = bCan;
                    }
                }
                catch
                {
                }

                string destination = Host + tmpMidStr + newFileNname;
                FtpWebRequest ftp2 = BelbeLixer.CreateRequest(destination,WebRequestMethods.Ftp.UploadFile);

                // A declined overwrite returns only the file name with nothing sent, while a
                // completed upload returns the full destination URI.
                if (bIndCancel) return newFileNname;

                // The ref parameter receives the open local stream so the caller can reach it
                // during the transfer; it is disposed by this using.
                using (System.IO.Stream ftpstream = ftp2.GetRequestStream())
                using (fs = new FileStream(UploadFile, FileMode.Open, FileAccess.Read))
                {
                    while (true)
                    {
                        int read = fs.Read(buffer, 0, buffer.Length);
                        if (read == 0)
                        {
                            break;
                        }

                        ftpstream.Write(buffer, 0, read);
                        if (act != null)
                        {
                            // Progress is signalled once per chunk with a value of zero.
                            act(0);
                        }

                        // Read through the reference on each chunk, so setting the caller's
                        // variable stops the loop after the current chunk is written.
                        if (bCancel)
                        {
                            break;
                        }
                    }
                }

                // Clears the caller's reference to the now-disposed stream.
                fs = null;

                ((FtpWebResponse)ftp2.GetResponse()).Close();

                // Completing the response finishes the FTP transfer before the destination is
                // returned.
                return destination;
            }
            catch
            {
                throw;
            }

        }
    }


    /// <summary>
    /// MultiFileUplaod
    /// </summary>
    /// <seealso cref="BrareNor.FtpUploadBase" />
    /// <seealso cref="BrareNor.IFtpUplaod" />
    public class MultiFileUplaod : FtpUploadBase , IFtpUplaod
    {
        /// <summary>
        /// Local paths to send, in order; the caller's list itself is kept, not a copy.
        /// </summary>
        private List<String> UploadFile;

        /// <summary>
        /// Gets the single file.
        /// </summary>
        /// <returns></returns>
        public bool GetSingleFile()
        {
            // False tells callers this uploader takes a list of files.
            return false;
        }

        /// <summary>
        /// Sets the file vector.
        /// </summary>
        /// <param name="list">The list.</param>
        public void SetFileVector(List<string> list)
        {
            // Changes the caller later makes to the list are seen by Upload.
            UploadFile = list;
        }

        /// <summary>
        /// Sets the root folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        public void SetRootFolder(String folder)
        {
            // Each file's path has this prefix removed to find its remote subfolder.
            rootString = folder;
        }

        /// <summary>
        /// Sets the parameter.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="middle">The middle.</param>
        /// <param name="bCheck">if set to <c>true</c> [b check].</param>
        /// <param name="size">The size.</param>
        public new void SetParameter(string host, string middle, bool bCheck, ulong size)
        {
            // Forwards to the base so all parameters land in the shared fields.
            base.SetParameter(host, middle, bCheck, size);
        }

        /// <summary>
        /// Uploads the specified fs.
        /// </summary>
        /// <param name="fs">The fs.</param>
        /// <param name="bIndCancel">if set to <c>true</c> [b ind cancel].</param>
        /// <param name="bCancel">if set to <c>true</c> [b cancel].</param>
        /// <param name="act">The act.</param>
        /// <returns></returns>
        public string Upload(ref FileStream fs, ref bool bIndCancel, ref bool bCancel, Action<ulong> act)
        {
            try
            {
                // Both character sets are fetched once and reused for every file.
                char[] parkInvalid = Path.GetInvalidPathChars();
                char[] fileInvalid = Path.GetInvalidFileNameChars();

                // Becomes true once an existing remote file has been found and the user asked,
                // ending further probes.
                bool bInd = false;

                foreach (string path in UploadFile)
                {
                    FileInfo fileInf = new FileInfo(path);

                    //------------------------------------------------------------------
                    // Middle String Making.
                    //------------------------------------------------------------------
                    string tmpMidStr = middleString;
                    // Example: path @"C:\root\sub\a.txt" with rootString @"C:\root\" gives
                    // "sub/a.txt".
                    string rootFullPath = path.Replace(rootString, string.Empty);
                    rootFullPath = rootFullPath.Replace(@"\", "/");

                    int ind = rootFullPath.IndexOf(SlashString);
                    string subFolder = string.Empty;
                    if (ind != -1)
                    {
                        // Continuing the example: ind is 3, so Substring(0, 9 - 5 - 1) gives
                        // "sub", and the next lines make the folder middleString + "sub/".
                        subFolder = rootFullPath.Substring(ind == 0 ? 1 : 0, rootFullPath.Length - fileInf.Name.Length - 1);
                        tmpMidStr = tmpMidStr + subFolder;
                        tmpMidStr = tmpMidStr + "/";
                    }

                    // A per-file copy, so stripping characters never changes tmpMidStr or
                    // middleString.
                    string tmporaryMidStr = tmpMidStr;
                    if (tmporaryMidStr.IndexOfAny(parkInvalid) >= 0)
                    {
                        tmporaryMidStr = parkInvalid.Aggregate(tmporaryMidStr, (s, p) => s.Replace(p.ToString(), string.Empty));
                    }

                    // Runs for every file, so each file's subfolder is created on the server
                    // before it is sent.
                    if (ftpUploadUtil.createFolder(Host, tmporaryMidStr) == false)
                    {
                        throw new Exception();
                    }

                    // Empty names are skipped after their folder is ensured, and the loop moves on
                    // to the next file.
                    if (string.IsNullOrEmpty(fileInf.Name)) continue;

                    string newFileNname = string.Empty;
                    if (fileInf.Name.IndexOfAny(parkInvalid) >= 0)
                    {
                        newFileNname = fileInvalid.Aggregate(fileInf.Name, (s, p) => s.Replace(p.ToString(), string.Empty));
                    }
                    else
                    {
                        newFileNname = fileInf.Name;
                    }

                    // Files are checked for an existing copy until the first one is found and
                    // asked about. A Yes answer lets every later file overwrite without asking.
                    if (bInd == false)
                    {
                        FtpWebRequest requestFtp = BelbeLixer.CreateRequest(Host + tmporaryMidStr + newFileNname, WebRequestMethods.Ftp.GetFileSize);

                        try
                        {
                            bool bCan = false;
                            using (FtpWebResponse response = (FtpWebResponse)requestFtp.GetResponse())
                            if (response.ContentLength > 0)
                            {
                                // The warning shows the subfolder when there is one, otherwise the
                                // file name.
                                Application.Current.Dispatcher.Invoke((Action)(() =>
                                {
                                    Days.JalveRio.GarsavelMessageBox wnd = new Days.JalveRio.GarsavelMessageBox
                                        (BelbeLix.Properties.Resources.RES_strApplicationName,
                                         BelbeLix.Properties.Resources.RES_v04_strWarning,
                                         BelbeLix.Properties.Resources.RES_v04_strWarningSameFile +
                                         System.Environment.NewLine + "  " + (string.IsNullOrEmpty(subFolder) ? newFileNname : subFolder),
                                         System.Drawing.SystemIcons.Question,
                                         MessageBoxButton.YesNo, string.Empty,
                                         BelbeLix.Properties.Resources.Culture, null, null, true);

                                    wnd.Show();
                                    if (wnd.DialogResult == false)
                                    {
                                        bCan = true;
                                    }
                                }
                                          ));

                                bInd = true;
                                // Written only after a conflict is found, so files uploaded before
                                // it are unaffected.
                                bIndCancel = bCan;

                            }
                        }
                        catch
                        {
                        }
                    }

                    FtpWebRequest request = BelbeLixer.CreateRequest(Host + tmporaryMidStr + newFileNname, WebRequestMethods.Ftp.UploadFile);

                    // A declined overwrite stops the whole batch and returns the conflicting
                    // file's name; files already sent stay on the server.
                    if (bIndCancel)
                    {
                        return newFileNname;

                    }           

                    // The stream is handed to the caller through the ref parameter and disposed at
                    // the end of each file.
                    using (fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                    using (System.IO.Stream stream = request.GetRequestStream())
                    {
                        while (true)
                        {
                            int read = fs.Read(buffer, 0, buffer.Length);
                            if (read == 0)
                            {
                                break;
                            }
                            stream.Write(buffer, 0, read);
                            if (act != null)
                            {
                                // Each chunk reports totalByte, whatever the chunk's size.
                                act(totalByte);
                            }

                            if (bCancel)
                            {
                                break;
                            }
                        }
                    }

                    // Clears the caller's reference before the next file opens a new stream.
                    fs = null;

                    ((FtpWebResponse)request.GetResponse()).Close();


                    // Cancel ends the batch after the current file's response is completed, and
                    // the method still returns an empty string.
                    if (bCancel)
                    {
                        break;
                    }

               }

                // Empty means the loop ran to its end or was cancelled without a declined
                // overwrite.
                return string.Empty;
            }
            catch
            {
                throw;
            }
        }
    }

}
