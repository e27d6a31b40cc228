/*
 * Uploads a list of local files over FTP and rebuilds each file's local subfolder under the remote
 * target. For each file it derives a remote folder from the path relative to rootString, strips
 * invalid path characters and makes sure the folder exists through ftpUploadUtil.createFolder. It
 * then probes for an existing remote copy with SIZE and streams the file with STOR in buffer-sized
 * chunks. SetFileVector, SetRootFolder and SetParameter must run before Upload. The ref flags let
 * the caller, or the same-file warning, stop the batch partway through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Threading;
using System.Drawing;
using Days.JalveRio;

namespace BrareNor
{
    public class MultiFileUplaod : FtpUploadBase, IFtpUplaod
    {
        /// <summary>
        /// Stays null until SetFileVector is called, and Upload enumerates it directly.
        /// </summary>
        private List<string> UploadFile;

        #region 함수
        /// <summary>
        /// Returns false for the multi-file uploader; SingleFileUpload returns true.
        /// </summary>
        public bool GetSingleFile()
        {
            return false;
        }
        public void SetFileVector(List<string> list)
        {
            UploadFile = list;
        }
        public void SetRootFolder(string folder)
        {
            rootString = folder;
        }

        public void SetParameter(string host, string middle, bool bCheck, ulong size)
        {
            base.SetParameter(host, middle, bCheck, size);
        }

        /// <summary>
        /// Returns an empty string when every file is sent, or the cleaned name of the file at
        /// which a cancel stopped the batch. fs is passed back by ref so the caller can reach the
        /// open stream, and it is reset to null after each file.
        /// </summary>
        public string Upload(ref FileStream fs, ref bool bIndCancel, ref bool bCancel, Action<ulong> act)
        {
            try
            {
                var wrongChars = Path.GetInvalidPathChars();
                var wrongChar = Path.GetInvalidFileNameChars();

                // 파일 반복 업로드
                bool bCheckFile = false;        // 'Warning~~' 메시지는 한번만 뿌린다.
                foreach (var filename in UploadFile)
                {
                    FileInfo fi = new FileInfo(filename);

                    // 폴더 유효성 체크
                    string newFolder = middleString;
                    // Example: root "C:\data" and file "C:\data\a\b\f.txt" leave "\a\b\f.txt",
                    // which the next line turns into "/a/b/f.txt".
                    string usingDirectory = filename.Replace(rootString, string.Empty);
                    //10.05.31 슬래쉬 방향이 잘못되었다. 고쳐주고... 그리고 Window 의 Folder는 / 를 사용하지 못한은 것이 절대 규칙이다.
                    usingDirectory = usingDirectory.Replace("\\", SlashString);
                    string subFolder = string.Empty;
                    if (usingDirectory.IndexOf(SlashString) != -1)
                    {
                        // The start skips a leading slash. The length drops the file name, its
                        // separating slash and that leading slash. For "/a/b/f.txt" (10 chars,
                        // name 5) this gives 10-5-1-1 = 3, so the subfolder is "a/b" and the
                        // folder becomes middle+"a/b/". A file directly in the root gives -1,
                        // which is clamped to 0, so the folder becomes middle+"/".
                        subFolder = usingDirectory.Substring(usingDirectory.IndexOf(SlashString) == 0 ? 1 : 0,
                            Math.Max(0, usingDirectory.Length - fi.Name.Length - 1 - (usingDirectory.IndexOf(SlashString) == 0 ? 1 : 0)));
                        newFolder += subFolder;
                        newFolder += SlashString;
                    }

                    string newFolderName = newFolder;
                    // Only the invalid path character set is removed here, so the '/' separators
                    // survive.
                    if (newFolderName.IndexOfAny(wrongChars) >= 0)
                    {
                        newFolderName = wrongChars.Aggregate(newFolderName, (s, p) => s.Replace(p.ToString(), string.Empty));
                    }

                    // A false result becomes a bare Exception, which the outer catch rethrows;
                    // that ends the whole batch, including any files not yet sent.
                    if (!ftpUploadUtil.createFolder(Host, newFolderName))
                        throw (new Exception());

                    // 파일이름 유효성 체크
                    if (!string.IsNullOrEmpty(fi.Name))
                    {
                        string newFileNname = string.Empty;
                        // The invalid file-name characters are stripped only when the name
                        // contains an invalid path character; otherwise the name is used as is.
                        if (fi.Name.IndexOfAny(wrongChars) >= 0)
                        {
                            newFileNname = wrongChar.Aggregate(fi.Name, (s, p) => s.Replace(p.ToString(), string.Empty));
                        }
                        else
                        {
                            newFileNname = fi.Name;
                        }

                        // Only the first file found with a non-zero remote size raises the
                        // warning. After that bCheckFile stays true, so later files skip the SIZE
                        // probe and are stored without asking.
                        if (!bCheckFile)
                        {
                            // 사이즈로 같은 이름의 파일인지 체크
                            FtpWebRequest req = BelbeLixer.CreateRequest(Host + newFolderName + newFileNname,
                                "SIZE");
                            try
                            {
                                bool bCan = false;
                                // bCan becomes true only when the dialog's result is false (No).
                                // The message shows the subfolder when there is one, otherwise the
                                // file name.
                                var act_show = new Action(() =>
                                {
                                    var win = new Days.JalveRio.LrdMessageBox(BelbeLix.Properties.Resources.RES_strApplicationName,
                                        BelbeLix.Properties.Resources.RES_v04_strWarning,
                                        BelbeLix.Properties.Resources.RES_v04_strWarningSameFile + Environment.NewLine + "  " + (string.IsNullOrEmpty(subFolder)? newFileNname : subFolder),
                                        SystemIcons.Question, System.Windows.MessageBoxButton.YesNo,
                                         string.Empty,
                                        BelbeLix.Properties.Resources.Culture,
                                        null, null,
                                        true);

                                    win.Show();
                                    if (win.DialogResult.HasValue && win.DialogResult.Value == false)
                                        bCan = true;
                                });

                                // Any failure of the probe, such as an error reply for a file that
                                // does not exist, lands in the empty catch, and the upload goes
                                // ahead.
                                using (var response = (FtpWebResponse)req.GetResponse())
                                if (response.ContentLength > 0)
                                {
                                    // Dispatcher.Invoke runs the dialog on the UI thread and waits
                                    // for it, so bCan is final when it is copied into bIndCancel.
                                    Application.Current.Dispatcher.Invoke(act_show);    // 파일이 있다는 Warning Box
                                    bCheckFile = true;
                                    bIndCancel = bCan;
                                }
                            }
                            catch
                            { }
                        }

                        //업로드 시작
                        FtpWebRequest request = BelbeLixer.CreateRequest(Host + newFolderName + newFileNname,
                            "STOR");
                        // A cancel from the warning stops the whole batch; files already sent
                        // stay uploaded.
                        if (bIndCancel)
                            return newFileNname;

                        // Assigning the ref parameter in the using header lets the caller see the
                        // stream while it is being read; disposal closes it once the file is done.
                        using (fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                        {
                            using (Stream stream = request.GetRequestStream())
                            {
                                while (true)
                                {
                                    // Each round reads up to the 256 KiB buffer; a count of 0
                                    // means the end of the file.
                                    int readCount = fs.Read(buffer, 0, buffer.Length);
                                    if (readCount == 0)
                                        break;
                                    // After each chunk the callback receives totalByte, the fixed
                                    // value passed to SetParameter, not the number of bytes
                                    // written so far.
                                    stream.Write(buffer, 0, readCount);

                                    /* 여기서는 UpdateFileSize를 넣을수 없다. 자신이 시작할때 넣은 숫자만큼 더 들어가기 때문에.. */
                                    if (act != null)
                                        act(totalByte);

                                    // Cancel aborts the current file's STOR and stops the whole
                                    // batch; files already sent stay uploaded.
                                    if (bCancel)
                                    {
                                        request.Abort();
                                        return newFileNname;
                                    }
                                }
                            }
                        }

                        fs = null;

                        // The server's completion reply is read only after the request stream has
                        // been closed, and it is closed before the next file starts.
                        FtpWebResponse response2 = (FtpWebResponse)request.GetResponse();
                        response2.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }

            return string.Empty;
        }
        #endregion
    }
}
