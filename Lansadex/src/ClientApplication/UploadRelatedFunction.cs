/*
 * Helpers that turn identifier strings into references. AssociationUriToUri splits a value on
 * colons and rebuilds it according to the number of parts. GetAssetStoreUri resolves an asset id
 * prefix into a media source and registers it with the current database. It returns the prefix and
 * the new numeric id, or ("0", 0) when either source is null.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace Days.ClientApplication
{
    class UploadRelatedFunction
    {
        internal string AssociationUriToUri(string value)
        {
            string returnUri = string.Empty;
            Stack<string> valueStack = new Stack<string>(value.Split(":"));
            // The stack pops the last part first. For example, "app:/C:\a\b.png" splits into
            // "app", "/C" and "\a\b.png", and the result is "C:\a\b.png".
            if (valueStack.Count() == 3)
            {
                string fullPath = valueStack.Pop();
                Stack<string> valueStack2 = new Stack<string>(valueStack.Pop().Split('/'));

                returnUri = valueStack2.Pop() + ":" + fullPath;

            }
            else if (valueStack.Count() == 2)
            {

                string fullPath = valueStack.Pop();
                string baseUri = valueStack.Pop();

                // Only an "s3" prefix, in any case, keeps the whole value; "file:abc" yields
                // "abc".
                if (baseUri.ToLower() == "s3")
                {
                    returnUri = value;
                }
                else
                {
                    returnUri = fullPath ?? "";
                }
            }
            else
            {
                // With no colon, the value is returned unchanged. With four or more parts, only
                // the text after the last colon is returned.
                returnUri = valueStack.Pop() ?? ""; ;
            }



            return returnUri;
        }

    internal async Task<(string, ulong)> GetAssetStoreUri(AssetId id)
    { 
    
            // Only the text before the first underscore is used, so "42_7" resolves "42".
            var idArray = id.id.Split('_');
            using (var ms = LrdMediaSourceResolver.CreateMediaSourceFromAssetStoreAssetId(idArray[0]))
            {
                if (ms != null)
                {
                    using (var ma = LrdMediaSourceResolver.CreateSource(ms.GetURI()))
                    {

                        if (ma != null)
                        {


                            var result = DaysCore.Register(CurrentDataBase.GetCurrentDB().get, ma);
                            var assetid = result.GetAssetID();

                            return (idArray[0], assetid.id);
                        }
                    }
                }

            }
            return ("0",0);
        }


    }
}
