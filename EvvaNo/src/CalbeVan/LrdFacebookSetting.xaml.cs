/*
 * Shows a Facebook account settings panel that is filled from a JSON string given to the
 * constructor, and reports edits back as JSON. Each toggle of the comment checkbox, and each time
 * the display-name box loses focus, rebuilds that JSON. It takes Name and ID from the original
 * text, adds the current DisplayName and comment flag, and raises UpdateParameter with the result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Threading;

using Facebook;
using System.ComponentModel;
using Days.Tools;
using JalveRio;

namespace CalbeVan {
    /// <summary>
    /// LrdFacebookSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class LrdFacebookSetting : UserControl {
        /// <summary>
        /// Holds the JSON passed to the constructor, so that MakeParameter can copy its Name and ID
        /// forward unchanged.
        /// </summary>
        private string orig = string.Empty;
        public LrdFacebookSetting( string json ) {
            this.InitializeComponent();
            this.Initialize( json );
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="jsonString"></param>
        private void Initialize( string jsonString ) {
            this.orig = jsonString;
            var json = Json.Parse( jsonString );
            if( json.IsDefined( "DisplayName" ) ) {
                this.textDisplayName.Text = json.DisplayName;
            }
            if( json.IsDefined( "bComment" ) ) {
                // The comparison ignores case, so the "True" written by MakeParameter reads back
                // as checked, and any other value unchecks the box.
                this.ckComment.IsChecked = String.Compare( json.bComment, "true", true ) == 0 ? true : false;
            }
            if( json.IsDefined( "UserID" ) ) {
                this.UserID.Text = json.UserID;
            }

            // Label texts come from resources and are set after the data fields.
            this.ServiceNameLabel.Content = EvvaNo.Properties.Resources.RES_strFacebook;
            this.labelDisplayName.Content = EvvaNo.Properties.Resources.RES_strUserAccount;
            this.ckText.Text = EvvaNo.Properties.Resources.RES_strUpLoadComment;
            this.UserIDLabel.Text = EvvaNo.Properties.Resources.RES_strDisplayName;

        }

        /* ボタンが押されたら
         * イベントハンドラ
         */
        private void Button_Checked_UpLoad( object sender, RoutedEventArgs e ) {
            this.MakeParameter();
        }
        private void Button_Unchecked_UpLoad( object sender, RoutedEventArgs e ) {
            this.MakeParameter();
        }

        /* テキストボックスに入力したら
         * イベントハンドラ
         */
        private void TexBox_LostFcus_DisplayName( object sender, RoutedEventArgs e ) {
            this.MakeParameter();
        }

        /* 入力されたものからパラメーター(json)を作って
         * UpdateParameterを呼び出す
         */
        private void MakeParameter() {
            var dic = new Dictionary<string, string>();
            // The original JSON is parsed again on every call, and keys it lacks are left out of
            // the output.
            var json = Json.Parse( this.orig );
            if( json.IsDefined( "Name" ) ) {
                dic.Add( "Name", json.Name );
            }
            if( json.IsDefined( "ID" ) ) {
                dic.Add( "ID", json.ID );
            }

            // 入力されたものをjsonに入れて
            dic.Add( "DisplayName",  this.textDisplayName.Text );
            // IsChecked is a nullable bool, so this gives "True" or "False", or an empty string
            // when it is null, which Initialize reads as unchecked.
            dic.Add( "bComment", this.ckComment.IsChecked.ToString() );
            dic.Add( "Context", string.Empty );
            var param = ( ( string ) Json.CreateJson( dic ).ToString() );
            // With no subscriber, the JSON just built is discarded.
            if( UpdateParameter != null ) {
                UpdateParameter( param );
            }
        }

        public event Days.LrdPlugIn.UpdateParameterHandler UpdateParameter;
    }
}
