/*
 * Converts between file paths and URIs and splits a URI into a local path and a host name. Local
 * machine and host names are lowercased and virtual, so subclasses can supply them. PathToUri
 * fills in a host, and UriToPath turns file URIs back into paths while keeping the host separate.
 */
using System;
using System.Net;

namespace Days.ClientApplication
{
    class UriService
    {
        public static readonly string S3_SCHEMA = "s3";

        public virtual string GetComputerName() {
            return Environment.MachineName.ToLower();
        }

        public virtual string GetLocalHostName() {
            return Dns.GetHostName().ToLower();
        }

        public string GetSchema(String uri)
        {
            int f = uri.IndexOf(":");
            if (f == -1)
                return null;
            return uri.Substring(0, f);
        }

        public Uri PathToUri(String path, String hostname = null)
        {
            // new Uri throws UriFormatException for a relative path.
            var uri = new Uri(path);
            // With no hostname given and a host already in the URI, it is returned unchanged.
            // Otherwise the given name is used, or the local host name if none is given, e.g. for
            // a drive path whose file URI has an empty host.
            if( String.IsNullOrEmpty(hostname) && !String.IsNullOrEmpty(uri.Host) )
                return uri;
            
            var builder = new UriBuilder(uri);
            builder.Host = hostname ?? GetLocalHostName();
            return builder.Uri;
        }

        /// <summary>
        /// s3:// で逃げが入ってるとうまくいかない。
        /// </summary>
        /// <param name="uri_str"></param>
        /// <returns>元Pathに、ホストが含まれていればHost、auto判定ならraw://なども含まれる。
        /// local時はHostは空を返す</returns>
        public (string Path, String Host) UriToPath(String uri_str)
        {
            var uri = new Uri(uri_str);
            if (uri.IsFile)
            {
                // localpath は %20 変換してくれないので、自分で変換する
                // Web Serviceを再生につかう場合、ComputurNameの追加は、この直後に実施すること

                if (String.IsNullOrEmpty(uri.Host))
                {
                    // 仮にホスト名が入っていなくても、このメソッドはendoceとhostの分解をするため、
                    // .net自体が勝手に分解するUriBuilderは利用しないことにしていたが、
                    // ・Fragment (#) の取得
                    // ・decode
                    // それらの利用をUriBuilderで置き換えることもできる
                    
                    // ローカルパス
                    return (_UriToLocalPath(uri), String.Empty);
                }
                else
                {
                    if (uri.AbsolutePath.Length >= 3 && uri.AbsolutePath[2] != ':')
                    {
                        return (_UriToLocalPath(uri), uri.Host);
                    } else
                    {
                        var builder = new UriBuilder(uri);
                        builder.Host = String.Empty;

                        return (_UriToLocalPath(builder.Uri), uri.Host);
                    }
                }
            }
            else
            {
                //後方スラッシュでURIを組み立ててるかもしれない。しかし、それでも変換しない。
                //なぜなら、ローカルパスかどうかは、解決を依頼した部分が何とかすべき。

                if (!String.IsNullOrEmpty(uri.Host))
                {
                    var scheme = GetSchema(uri_str);
                    // For non-file URIs with a host, only s3 URIs keep the full string as the
                    // path, and every other scheme returns an empty path.
                    if( String.Compare(scheme, S3_SCHEMA, true) == 0 )
                        return (uri_str, uri.Host);
                    return (String.Empty, uri.Host);
                }
            }

            // Non-file URIs without a host yield an empty path and an empty host.
            return (String.Empty, String.Empty);
        }


        // localpath は %20 変換してくれないので、自分で変換する
        // Web Serviceを再生につかう場合、ComputurNameの追加は、この直後に実施すること
        private static string _UriToLocalPath(Uri uri)
        {
            // LocalPath leaves out the fragment, so the unescaped fragment is appended, e.g.
            // "#take%202" adds "#take 2".
            return uri.LocalPath + Uri.UnescapeDataString(uri.Fragment);
        }

    }
}
