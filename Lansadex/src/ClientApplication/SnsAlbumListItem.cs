/*
 * Holds one album's thumbnail, file name, display name and ID for a list row. After construction,
 * only changes to the display name raise PropertyChanged, so only those reach bound views.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Days.ClientApplication
{
    /// <summary>
    /// ListBoxに表示するFacebookアルバムの情報
    /// </summary>
    public class SnsAlbumListItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// アルバムのサムネイル
        /// </summary>
        private ImageSource _Img;

        /// <summary>
        /// アルバムのファイル名
        /// </summary>
        private string _Name;

        /// <summary>
        /// アルバムのID
        /// </summary>
        private string _Id;

        /// <summary>
        /// アルバムの表示上の名前
        /// </summary>
        private string _VisibleName;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="strImg">アルバムのサムネイル</param>
        /// <param name="strName">アルバムの表示上の名前</param>
        /// <param name="match">アルバムのファイル名</param>
        /// <param name="guid">FacebookアルバムのID</param>
        public SnsAlbumListItem(ImageSource strImg, string strName, String match, string guid)
        {
            this._Img = strImg;
            // The middle two arguments cross over: strName fills the display name and match fills
            // the file name.
            this._Name = match;
            this._VisibleName = strName;
            this._Id = guid;
        }

        public string Id
        {
            get { return this._Id; }
            set { this._Id = value; }
        }

        public ImageSource Img
        {
            get { return this._Img; }
            set { this._Img = value; }
        }

        public string Name
        {
            get { return this._Name; }
            set { this._Name = value; }
        }

        public string VisibleName
        {
            get { return this._VisibleName; }
            set
            {
                this._VisibleName = value;
                // The property is named by a literal string, so renaming VisibleName without
                // updating this string stops bindings from refreshing.
                NotifyPropertyChanged("VisibleName");
            }
        }

        private void NotifyPropertyChanged(String p)
        {
            // The event is null when nothing has subscribed, and invoking it then would throw a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
    }
}
