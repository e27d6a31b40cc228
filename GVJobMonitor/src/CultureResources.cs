/*
 * Switches the culture used by the resource strings and pushes the change to bound views.
 * ChangeCulture sets the static Properties.Resources.Culture, finds and caches the application's
 * "ResourcesInstance" ObjectDataProvider once an Application exists, and refreshes it when the new
 * CultureInfo is a different object (reference comparison, not name). The provider's DataChanged
 * event then calls UpdateCultureInfo with the culture now in effect.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace JobMonitorExeWithHTML
{
    //CultureResourcesクラスを作成
    public static class CultureResources
    {
        //Cultureを変更
        //実際は Resources.Culture プロパティを変更するだけ
        internal delegate void DateChangeCultureInfo(System.Globalization.CultureInfo info);
        /// <summary>
        /// Invoked from Provider_DataChanged; while null, no one is notified.
        /// </summary>
        internal static DateChangeCultureInfo UpdateCultureInfo;

        //ObjectDataProvider production = null を初期化しておく
        private static ObjectDataProvider provider;
        /// <summary>
        /// Returns a new instance on each call; Culture is static, so all instances read the same
        /// culture.
        /// </summary>
        public static Properties.Resources GetResourceInstance()
        {
            return new Properties.Resources();
        }

        public static void ChangeCulture(System.Globalization.CultureInfo culture)
        {
            //（↓どうやら同じCultureInfoを指定しても変更が走ってしまうようなので確認）
            System.Globalization.CultureInfo previousCulture = Properties.Resources.Culture;
            Properties.Resources.Culture = culture;   //Cultureを変更
            // The lookup is retried on each call until it succeeds, and the handler is attached
            // only when the provider is first found, so it is subscribed once.
            if (provider == null && Application.Current != null)
            {
                provider = Application.Current.TryFindResource("ResourcesInstance") as ObjectDataProvider;
                if (provider != null)
                    provider.DataChanged += new EventHandler(Provider_DataChanged);
            }

            //(CurrentCultureの値が変更された場合)
            if (previousCulture != culture)
                provider?.Refresh(); //ObjectDataProviderを再取得させて表示を変更

        }

        public static ObjectDataProvider GetPrivider { get { return provider; } }


        private static void Provider_DataChanged(object sender, EventArgs e)
        {
            if(UpdateCultureInfo != null)
                UpdateCultureInfo(JobMonitorExeWithHTML.Properties.Resources.Culture);
        }


    }
}
