using Amazon;
using System;
using System.Collections.Generic;


namespace ZennoRo
{
    /// <summary>
    /// Contract for uploading the listed files under the root folder; set files, root and
    /// parameters before calling Upload.
    /// </summary>
    internal interface IS3Uplaod
    {
        //파일 list를 받는다.
        void SetFileVector(List<string> list);
        //root path를 받는다.
        void SetRootFolder(string folder);
        //s3 의 파라미터를 받는다.
        void SetParameter(string bucket, string access, string secret, RegionEndpoint point);
        //업로드 시작
        string Upload(ref bool bIndiCancel, ref bool bCancel, Action<ulong, ulong> act);

        /// <summary>
        /// Stops an upload in progress, separate from the per-file and overall cancel flags passed
        /// to Upload.
        /// </summary>
        void AbortUpload();

    }
}
