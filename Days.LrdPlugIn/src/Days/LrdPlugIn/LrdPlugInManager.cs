/*
 * Loads plugin DLLs from a "Plugin" folder under the application base directory once, when the
 * singleton is built, and keeps one metadata dictionary per plugin, keyed by its match name. Each
 * DLL must expose an entry type named after the file (for example "Foo.Foo" in Foo.dll), whose
 * GetPlugInType(ref list) names the plugin types to create, check and record. Callers query these
 * records by plugin type flags or by match name. The two media copy interface methods forward to
 * delegates that callers assign to the public fields, and return false while none is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Days.LrdConstant;
using System.Reflection;
using System.Runtime;
using System.Collections;
using System.Runtime.Remoting;

namespace Days.LrdPlugIn
{
    public class LrdPlugInManager : ILrdMediaCopyMulti, ILrdMediaCopySingle
    {
        /// <summary>
        ///  플러그인 매니저 인스턴스
        /// </summary>
        private static LrdPlugInManager _instance = new LrdPlugInManager();

        public static LrdPlugInManager GetInstance()
        {
            return _instance;
        }

        /// <summary>
        /// File names are compared exactly and case-sensitively against FileInfo.Name, and a listed
        /// DLL is skipped before it is loaded.
        /// </summary>
        private string[] exceptDll =
        { "VimeoAPI.dll"
            , "Newtonsoft.Json.Net35.dll"
            , "LrdOauth2Api.dll"
            , "Google.Apis.Youtube.v3.dll"
            , "Facebook.dll"
            , "DotNetOpenAuth.dll"
            , "Google.Apis.Auth.PlatformServices.dll"
            , "Google.Apis.Core.dll"
            , "Google.Apis.Authentication.OAuth2.dll"
            , "Google.Apis.dll"
            , "Google.Apis.Auth.dll"
            , "Google.Apis.PlatformServices.dll"
        };
        /// <summary>
        /// 플러그인 정보 딕셔너리
        /// </summary>
        private Dictionary<string, Dictionary<LrdPluginEnum, dynamic>> PlugInList = new Dictionary<string, Dictionary<LrdPluginEnum, dynamic>>();

        /// <summary>
        /// 플러그인 기능 딕셔너리
        /// </summary>
        private Dictionary<string, dynamic> DictionaryFunction = new Dictionary<string, dynamic>();

        /// <summary>
        /// Both delegates stay null until a caller assigns them, and the matching LrdMediaCopy then
        /// returns false with a null result.
        /// </summary>
        public  LrdMediaCopyMultiDelegate       LrdMediaCopyMulti_Plugin    = null;
        public  LrdMediaCopySingleDelegate       LrdMediaCopySingle_Plugin    = null;
        /// <summary>
        /// 생성자
        /// </summary>
        private LrdPlugInManager()
        {

            #region " 플러그인 모듈 로딩 "
            // 기본 폴더
            string BaseUri = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugin");
            // Creating the folder when it is missing keeps GetFiles from throwing on first run,
            // and an empty folder simply leaves PlugInList empty.
            if (!System.IO.Directory.Exists(BaseUri)) { System.IO.Directory.CreateDirectory(BaseUri); }
            DirectoryInfo di = new DirectoryInfo(BaseUri);
            FileInfo[] fi = di.GetFiles();
            // 플러그인
            // Assembly 로드
            foreach (var dll in fi)
            {
                // The extension check is case-sensitive, so a file ending in ".DLL" is ignored.
                if (dll.Extension == ".dll")
                {
                    try
                    {
                        if(exceptDll.FirstOrDefault(p => p == dll.Name) != null) { continue; }
                        Assembly Ass = Assembly.LoadFrom(dll.FullName);
                        // Replace removes every ".dll" in the name, so "Foo.dll" becomes "Foo" and
                        // the entry type looked up is "Foo.Foo".
                        string classStr = dll.Name.Replace(".dll", "");
                        Type type = Ass.GetType(classStr + "." + classStr);                        
                        if (type == null) { continue; }
                        dynamic classObj = Activator.CreateInstance(type);
                        //플러그인 클래스 리스트 가져옴 - dll마다.
                        List<string> typeNames = new List<string>();
                        // The entry object is called through dynamic binding with a ref list that
                        // it fills with full type names, and the object is dropped afterward.
                        classObj.GetPlugInType( ref typeNames);
                        classObj = null;
                        foreach (var item in typeNames)
                        {
                            type = Ass.GetType(item);                            
                            dynamic Object = Activator.CreateInstance(type);
                            // Only objects returning exactly this string are recorded; any other
                            // instance is discarded.
                            if (Object.GetValidPlugIn() == "Days Plugin")
                            {
                                // 유효한 플러그인이면
                                String strPlugInName = Object.GetPlugInMatchedName();
                                LrdPlugInType plugInType = (LrdPlugInType)Object.GetPlugInType();
                                Dictionary<LrdPluginEnum, dynamic> Dic = new Dictionary<LrdPluginEnum, dynamic>();
                                Dic.Add(LrdPluginEnum.DllName, dll.FullName);
                                Dic.Add(LrdPluginEnum.Match, strPlugInName);
                                Dic.Add(LrdPluginEnum.Type, type);
                                Dic.Add(LrdPluginEnum.Name, Object.GetPlugInName());
                                Dic.Add(LrdPluginEnum.PlugInType, plugInType);
                                Dic.Add(LrdPluginEnum.Descript, Object.GetPlugInDescription());
                                Dic.Add(LrdPluginEnum.Icon, Object.GetPlugInIconSource());
                                Dic.Add(LrdPluginEnum.Vender, Object.GetPlugInVenderName());
                                Dic.Add(LrdPluginEnum.Version, Object.GetPlugInVersionInfo());
                                Dic.Add(LrdPluginEnum.Capabilities, Object.GetCapabilities());
                                // Only MultiUser plugins get an IsLoggedIn entry, stored as the
                                // string "false", so indexing that key on other plugins throws
                                // KeyNotFoundException.
                                if(plugInType == LrdPlugInType.MultiUser)
                                    Dic.Add(LrdPluginEnum.IsLoggedIn, "false");                                    
                                // An empty match name is not registered; a duplicate name makes
                                // Add throw, which the catch below turns into skipping the rest of
                                // this DLL.
                                if (strPlugInName != "") PlugInList.Add(strPlugInName, Dic);
                            }
                            Object = null;
                        }
                        Ass = null;
                    }
                    catch (Exception ex)
                    {
                        // Any failure (load error, a missing method on a dynamic object, or an
                        // unknown type name making CreateInstance throw) skips the rest of this
                        // DLL, while plugins already added from it stay registered.
                        continue;
                    }
                }
            }            
            #endregion
        }

        //리스트 배출
        public IEnumerable<Dictionary<LrdPluginEnum, dynamic>> GetPlugIns(LrdPlugInType[] types)
        {
            // A plugin matches when its type holds every bit of at least one requested value; for
            // example, stored bits 011 with requested 001 give 011 & 001 = 001, so it is included.
            // An empty array matches nothing, and the query runs lazily on each enumeration.
            return PlugInList
                .Where(p =>
                 {
                     LrdPlugInType _type = (LrdPlugInType)p.Value[LrdPluginEnum.PlugInType];
                     foreach (var item in types)
                     {
                         if ((_type & item) == item)
                             return true;
                     }
                     return false;
                 })
                .Select(p => { return p.Value; });
        }

        //리스트 배출
        public Dictionary<LrdPluginEnum, dynamic> GetPlugIn(String str)
        {
            // On a miss, FirstOrDefault returns a default pair with null key and value, and the
            // comparison below turns that into a null result.
            var findItem = PlugInList.FirstOrDefault(a => a.Key == str);
            if (!findItem.Equals(default(KeyValuePair<string, Dictionary<LrdPluginEnum, dynamic>>)))
                return findItem.Value;
            else
                return null;
        }

        bool ILrdMediaCopyMulti.LrdMediaCopy(string srcUri, string srcRoot, string destUri, string name, out List<String> reuslt, Upload_ProgressChangedDescHandler hander)
        {
            // The out parameter is set to null first so that it is assigned even when no delegate
            // is present.
            reuslt = null;
            if(LrdMediaCopyMulti_Plugin != null)
                return LrdMediaCopyMulti_Plugin(srcUri, srcRoot, destUri, name,out reuslt, hander);
            else
                return false;
        }

        bool ILrdMediaCopySingle.LrdMediaCopy(string srcUri, string destUri, string name, out List<String> reuslt)
        {
            reuslt = null;
            if(LrdMediaCopySingle_Plugin != null)
                return LrdMediaCopySingle_Plugin(srcUri, destUri,name, out reuslt);
            else
                return false;
        }
    }
}
