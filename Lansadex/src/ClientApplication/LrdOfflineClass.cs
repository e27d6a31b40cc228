/*
 * Bindable row model for one offline asset during a restore. The asset ID and existence flag are
 * plain members, while the paths and state flags are dependency properties that
 * RestoreOfflineNotify sets on the UI thread. The nullable bool flags start as null. When a path
 * or restore result arrives, RestoreOfflineNotify sets the matching Loading flags to false and
 * sets Restore to true.
 */
using Days.LrdGlobalDataName;
using Days.ClientApplication;
using System.Windows;
using Days.LrdImageItem;
using System.Windows.Controls;
using Days.LrdConstant;
using Days.Properties;

namespace Days.ClientApplication
{
    public class LrdOfflineClass : DependencyObject
    {
        /// <summary>
        /// The lower-case and Pascal-case names register separate properties, so originalpath and
        /// OrignalPath hold independent values (likewise newpath and NewPath).
        /// </summary>
        public static readonly DependencyProperty originalpathProperty = DependencyProperty.Register("originalpath", typeof(string), typeof(LrdOfflineClass));
        public static readonly DependencyProperty OrignalPathProperty = DependencyProperty.Register("OrignalPath", typeof(string), typeof(LrdOfflineClass));
        public static readonly DependencyProperty newpathProperty = DependencyProperty.Register("newpath", typeof(string), typeof(LrdOfflineClass));
        public static readonly DependencyProperty NewPathProperty = DependencyProperty.Register("NewPath", typeof(string), typeof(LrdOfflineClass));
        public static readonly DependencyProperty OfflineConsistencyProperty = DependencyProperty.Register("OfflineConsistency", typeof(bool?), typeof(LrdOfflineClass));
        public static readonly DependencyProperty LoadingPathProperty = DependencyProperty.Register("LoadingPath", typeof(bool?), typeof(LrdOfflineClass), new PropertyMetadata(null));
        public static readonly DependencyProperty LoadingConsistencyProperty = DependencyProperty.Register("LoadingConsistency", typeof(bool?), typeof(LrdOfflineClass), new PropertyMetadata(null));
        public static readonly DependencyProperty LoadingRestoreProperty = DependencyProperty.Register("LoadingRestore", typeof(bool?), typeof(LrdOfflineClass), new PropertyMetadata(null));
        public static readonly DependencyProperty RestoreProperty = DependencyProperty.Register("Restore", typeof(bool?), typeof(LrdOfflineClass), new PropertyMetadata(null));

        /// <summary>
        /// Plain field, not a dependency property; RestoreOfflineNotify finds the row by comparing
        /// this with an incoming ID using ==.
        /// </summary>
        private LrdAssetID id;
        public LrdAssetID AssetID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        /// <summary>
        /// Set from the restore info's IsAlreadyExist; when true, NewPath receives the unshortened
        /// text.
        /// </summary>
        public bool bExist;
     
        public string originalpath
        {
            get
            {
                return (string)GetValue(originalpathProperty);
            }
            set
            {
                SetValue(originalpathProperty, value);
            }
        }

        public string OrignalPath
        {
            get
            {
                return (string)GetValue(OrignalPathProperty);
            }
            set
            {
                SetValue(OrignalPathProperty, value);
            }
        }

        /// <summary>
        /// Full destination text as reported, never shortened.
        /// </summary>
        public string newpath
        {
            get
            {
                return (string)GetValue(newpathProperty);
            }
            set
            {
                SetValue(newpathProperty, value);
            }
        }

        /// <summary>
        /// Display text: shortened to the new-path column width unless the destination already
        /// exists.
        /// </summary>
        public string NewPath
        {
            get
            {
                return (string)GetValue(NewPathProperty);
            }
            set
            {
                SetValue(NewPathProperty, value);
            }
        }

        /// <summary>
        /// Set to the negation of the restore info's IsNotCompleteryEqual.
        /// </summary>
        public bool? OfflineConsistency
        {
            get
            {
                return (bool?)GetValue(OfflineConsistencyProperty);
            }
            set
            {
                SetValue(OfflineConsistencyProperty, value);
            }
        }

        /// <summary>
        /// Set to false once the destination path has been filled in.
        /// </summary>
        public bool? LoadingPath
        {
            get
            {
                return (bool?)GetValue(LoadingPathProperty);
            }
            set
            {
                SetValue(LoadingPathProperty, value);
            }
        }

        /// <summary>
        /// Set to false together with LoadingPath when the consistency result is applied.
        /// </summary>
        public bool? LoadingConsistency
        {
            get
            {
                return (bool?)GetValue(LoadingConsistencyProperty);
            }
            set
            {
                SetValue(LoadingConsistencyProperty, value);
            }
        }

        /// <summary>
        /// Set to false when ExecuteNotifier reports this asset as processed.
        /// </summary>
        public bool? LoadingRestore
        {
            get
            {
                return (bool?)GetValue(LoadingRestoreProperty);
            }
            set
            {
                SetValue(LoadingRestoreProperty, value);
            }
        }

        /// <summary>
        /// Set to true by ExecuteNotifier for a processed asset.
        /// </summary>
        public bool? Restore
        {
            get
            {
                return (bool?)GetValue(RestoreProperty);
            }
            set
            {
                SetValue(RestoreProperty, value);
            }
        }
    }
}
