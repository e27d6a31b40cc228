/*
 * A WPF dialog for editing shared metadata (maker, model, creator, rating, tags and color space)
 * and reporting what the user changed. Each text field and the rating bind to a Prop<T>. The Prop
 * keeps the initial value the caller loaded and the current value. It also keeps a change flag
 * that the undo buttons clear through Reset. The caller loads data with SetValue, SetTags and
 * SetRating. Each of these also stops that field's loading gif. After the dialog closes, the
 * caller reads results with GetValue, IsChanged, GetRating and GetChangedTags. Tags are rebuilt as
 * label controls in TagWrapPanel, and the labels are compared back against the original tag id
 * vectors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Reactive.Linq;
using System.Collections.Concurrent;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Tools;

namespace Days.JalveRio
{
    public partial class LrdupdateProperties : Window
    {
        /// <summary>
        /// Called once per edit box, on its first keyboard focus, with the inner AutoCompleteBox
        /// and the metadata id, so suggestion lists are filled only when needed.
        /// </summary>
        public delegate void SetAutoCompleteItemsSourceHandler(AutoCompleteBox box ,CtsMetaDataId id);
        public SetAutoCompleteItemsSourceHandler SetAutoCompleteItemsSource = null;
        /// <summary>
        /// Invoked with the id passed through the color view model's UpdataColorSpace action, which
        /// the constructor wires up.
        /// </summary>
        public LrdPropertiesMainVM.UpdateColorSpaceHandler UpdateColorSpace;
        /// <summary>
        /// Tags shown with a dashed border by SetTags. GetChangedTags and the tag undo button also
        /// read this vector.
        /// </summary>
        private ILrdTagIDVector _vecTags;
        /// <summary>
        /// Tags shown with a solid border. SetTags adds these to the panel before _vecTags.
        /// </summary>
        private ILrdTagIDVector _vecCommonTags;
        private ColorMetaData colorVm;
        #region private Method
        /// <summary>
        /// Case-insensitive substring match, and an empty search matches every item; for example
        /// "ake" keeps "Maker" and drops "Model".
        /// </summary>
        private bool ContainedFilter(string serch, string value)
        {
            if (serch != "" && value.ToLower().IndexOf(serch.ToLower()) == -1)
                return false;
            return true;
        }
        /// <summary>
        /// Maps one of the three edit boxes to its Prop and switches whether edits update
        /// IsChangedValue right away; any other sender leaves dataid at 0.
        /// </summary>
        private void EnablePropChangedNotify(object sender ,bool notify)
        {
            CtsMetaDataId dataid = 0;
            if (EditMaker.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
            else if ( EditModel.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
            else if (EditCreator.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_Creator;
            // GetPropData returns null for ids other than its three cases, so nothing happens in
            // that case.
            var prop = GetPropData(dataid);
            if (prop != null)
                prop.IsChangedValueNotify = notify;
        }

        private void Edit_LostFocus(object sender, RoutedEventArgs e)
        {
            EnablePropChangedNotify( sender ,true);
        }
        /// <summary>
        /// Turns off change publishing while the field has focus. Edits still set the pending flag
        /// inside Prop, and LostFocus publishes it.
        /// </summary>
        private void Edit_GotFocus(object sender, RoutedEventArgs e)
        {
            EnablePropChangedNotify(sender, false);
            // Only LrdUpdateTagComboBox senders get suggestion loading; the constructor passes
            // only those.
            var updatecombo = sender as LrdUpdateTagComboBox;
            if (updatecombo == null)
                return;
            // A non-null ItemsSource means suggestions were already requested, so each box asks
            // the delegate once.
            if (updatecombo.ItemsSource != null)
                return;
            // Set before the delegate call so that a second focus event during loading still
            // returns early.
            updatecombo.ItemsSource = new List<string>();
            CtsMetaDataId dataid = 0;
            if (EditMaker.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_DeviceMakerName;
            else if (EditModel.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_DeviceModelName;
            else if (EditCreator.Equals(sender))
                dataid = CtsMetaDataId.CtsMetaDataId_Creator;
            if ( SetAutoCompleteItemsSource != null)
                SetAutoCompleteItemsSource( updatecombo.AutoCompleteBox, dataid);
        }
        #endregion 
        /// <summary>
        /// Shared singleton whose DB is used for every tag lookup in this window.
        /// </summary>
        private LrdGlobalData GD = LrdGlobalData.GetInstance();
        private Prop<string> propMaker = new Prop<string>();
        private Prop<string> propModel = new Prop<string>();
        private Prop<string> propCreator = new Prop<string>();
        private Prop<Int32> propRating = new Prop<Int32>();
        /// <summary>
        /// Only IsChangedValue is tracked for tags; the tag undo button restores tags through
        /// SetTags, not through Reset.
        /// </summary>
        private PropBase propTag = new PropBase();

        /// <summary>
        /// Order matters: the Props become DataContexts first, then the undo grids share the same
        /// objects, so an undo button can find its Prop through the grid's DataContext.
        /// </summary>
        public LrdupdateProperties()
        {
            InitializeComponent();
            this.EditMaker.DataContext = propMaker;
            this.EditModel.DataContext = propModel;
            this.EditCreator.DataContext = propCreator;
            this.PanelRating.DataContext = propRating;

            this.GridUndoMaker.DataContext = this.EditMaker.DataContext;
            this.GridUndoModel.DataContext = this.EditModel.DataContext;
            this.GridUndoCreator.DataContext = this.EditCreator.DataContext;

            this.GridUndoTag.DataContext = this.propTag;
            this.GridUndoRating.DataContext = this.PanelRating.DataContext;
            // Focus handlers toggle change publishing and trigger lazy suggestion loading.
            // ItemsSource is set to null so that the first focus passes the check in
            // Edit_GotFocus.
            var lst = new LrdUpdateTagComboBox[] { EditMaker, EditModel, EditCreator };
            foreach (var editbox in lst)
            {
                editbox.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(Edit_GotFocus);
                editbox.LostFocus += new RoutedEventHandler(Edit_LostFocus);
                editbox.TextFilter += new System.Windows.Controls.AutoCompleteFilterPredicate<string>(ContainedFilter);
                editbox.ItemsSource = null;
            }
            
            
            PEDIT_CancelButton.Focus();

            // The color-space view model comes from the window resources under the key "csvm".
            colorVm = this.TryFindResource("csvm") as ColorMetaData;
            if(colorVm != null)
            {
                // Hands the view model a callback that stops the color-space loading gif when its
                // work ends.
                colorVm.nullSub(   (p)=> {
                    p.stopCircleCalling = new LrdPropertiesMainVM.JustCallingHandler(this.FinishColorSpaceLoadeingCircle);
                    }
                );
            }

            if(colorVm != null)
            {
                colorVm.nullSub ( ( p ) => {
                    // Forwards color-space ids from the view model to whatever handler the owner
                    // set in UpdateColorSpace at that time.
                    p.UpdataColorSpace = new Action<ulong>((id)=>{
                        UpdateColorSpace?.Invoke(id);
                    });
                    
                    });
            }

            
            // Lets the three bound collections be changed from threads other than the UI thread,
            // each with its own lock object.
            BindingOperations.EnableCollectionSynchronization(colorVm.allItems, new object());
            BindingOperations.EnableCollectionSynchronization(colorVm.usedItems, new object());
            BindingOperations.EnableCollectionSynchronization(colorVm.CurrentItems, new object());
            this.ColorSpaceCombo.ItemsSource = colorVm.CurrentItems;
            if (colorVm != null)
                colorVm.nullSub(p => p.IsEnableComboBox = true);
        }

        /// <summary>
        /// MultiString is copied into the view model here, so callers must set it before assigning
        /// AssetIds.
        /// </summary>
        public ILrdAssetIDVector AssetIds
        {
            set
            {
                colorVm.MultiString = MultiString;
                colorVm?.nullSub( p => p.AssetIds.Value = value);
            }
        }

        public string MultiString;
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets the user drag the window by pressing the left button anywhere on it.
            this.MouseLeftButtonDown += (b, d) => { this.DragMove(); };
        }
        //★圈圈
        private void MultiDelFavorite(object sender, RoutedEventArgs e)
        {   //刪除favorite
            propRating.Value = 0;

        }
        private void MultiFavoriteClick(object sender, RoutedEventArgs e)
        {  //設定favorite
            var image = sender as Image;
            if (image == null)
                return;
            // The star image's Tag holds the rating as text; for example, Tag "3" sets the rating
            // to 3. Clearing goes through MultiDelFavorite, which sets 0.
            propRating.Value = int.Parse((string)image.Tag);
            propRating.IsChangedValue = IsChangedRating();
        }


        #region 點擊 "+" 新增編輯Tag
        private void MultiNewCreateTag(object sender, MouseButtonEventArgs e)
        {   //create tag

            CreateTag(sender, e);
        }

        #endregion
        #region 畫面上OK和cancel
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            Boolean test = true;

            // Closes the dialog with a true result; the caller then reads values through the
            // public getters.
            this.DialogResult = test;
        }
        private void Cancel_Click(object sener, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion
        //IOS 編輯輸入框的時候會跳出軟體鍵盤 觸控螢幕識別
        private void EditTouchDown(object sender, TouchEventArgs e)
        {
            if (Application.Current != null )
            {
                // The on-screen keyboard opens only when this application resource exists and is
                // true.
                var touch = Application.Current.Resources["bool_touchOpenKeybord_exist"];
                if ( touch != null && (bool)touch == true)
                    TouchKeyborad.ShowKeyboard();
            }
        }
        #region 新增tag
        /// <summary>
        /// Adds an empty tag label whose text box is put into the clicked panel. Its suggestion
        /// list is built from tag values in the database.
        /// </summary>
        private void CreateTag(object sender, MouseButtonEventArgs e)
        {
            var stack = sender as System.Windows.Controls.Panel;
            if (stack == null)
                return;
            var label = new LrdTagLabel("", sender);
            var textbox = label.GetTextBox();
            var db = GD.DB;
            var vec = db.GetTagIDs();
            var lst = new List<string>();
            // Each value is added once. Tags whose GetTag call throws ILrdCoreException are
            // skipped.
            foreach (var tagid in vec)
            {
                try
                {
                    var tag = db.GetTag(tagid);
                    string category = "";
                    if (tag.GetCategoryName() == "")
                        category = tag.GetValue();
                    if (lst.Contains(category) == false)
                        lst.Add(category);
                }
                catch (ILrdCoreException) { }
            }
            // When editing ends, EndOfTagTextChange swaps the text box for the finished label.
            label.SetItemSource(lst);
            label.EndOfTextChange = EndOfTagTextChange;
            stack.Children.Add(textbox);
            label.Focus();
            Keyboard.Focus(label);
        }

        //新增結束tag觸發
        private void EndOfTagTextChange(AutoCompleteBox textBox,LrdTagLabel label, bool bContain, bool bNext)
        {
            // Acts only if the edited text box is a direct child of TagWrapPanel; otherwise the
            // panel stays as it is.
            AutoCompleteBox selected = null;
            var wrap = this.TagWrapPanel;
            if (wrap == null)
                return;
            //尋找輸入框
            foreach (var child in wrap.Children)
            {
                var cbox = child as AutoCompleteBox;
                if (cbox == null)
                    continue;
                if (textBox != cbox)
                    continue;
                selected = cbox;
                break;
            }

            // The removed box's index is kept so the finished label goes back in the same place.
            if (selected != null)
            {
                //若有找到就移除
                var index = wrap.Children.IndexOf(textBox);
                try
                {
                    wrap.Children.Remove(textBox);
                }
                catch (System.Windows.Markup.XamlParseException)
                {
                }
                // Labels built by SetTags carry a GarsavelTagID; new labels from CreateTag have
                // none.
                var tagid = label.Tag as GarsavelTagID;
                if (tagid != null)
                {
                    var db = GD.DB;
                    var tag = db.GetTag(tagid);
                    
                    // A tag no longer in the database is dropped without being reinserted.
                    if (tag == null)
                        return ;
                    var tagname = tag.GetValue();
                    //如果已經有相同的Tag 則不動作 否則就判定有變更
                    if (_vecCommonTags != null && _vecCommonTags.Contains(tagid))
                    {
                        // Editing a shared tag marks the tags as changed when its text differs
                        // from the stored value. Clearing it also counts, because "" differs.
                        if ( textBox.Text != tagname)
                            propTag.IsChangedValue = true;
                    }
                    else if (_vecTags != null && _vecTags.Contains(tagid))
                    {
                        if ( textBox.Text != tagname)
                        {
                            propTag.IsChangedValue = true;
                            // An edited non-shared tag becomes solid, showing that it will apply
                            // to every item.
                            label.RectangleStrokeDash = null;
                        }
                    }
                }
                else if (textBox.Text != null && textBox.Text !="")
                {
                    // A new label counts as a change only when some text was typed.
                    propTag.IsChangedValue = true;
                }

                //新增Tag欄
                if (textBox.Text != null && textBox.Text != "")
                {
                    // Empty text leaves the label out, which deletes that tag from the panel.
                    // GetChangedTags later reports it as removed.
                    label.Tex = textBox.Text;
                    wrap.Children.Insert(index, label);
                }
            }//if
        }
        #endregion
        #region 外部呼叫 Binding Tag and API public

        /// <summary>
        /// Rebuilds the tag panel from the given vectors. The undo button also calls this with the
        /// stored fields, which discards every edit and new tag.
        /// </summary>
        public void SetTags(ILrdTagIDVector tags, ILrdTagIDVector commonTags)
        {
            // The fields hold new vectors built from the arguments; GetChangedTags compares the
            // panel against them.
            _vecTags = new ILrdTagIDVector(tags);
            _vecCommonTags = new ILrdTagIDVector(commonTags);
            var db = GD.DB;
            this.TagWrapPanel.Children.Clear();
            // Shared tags come first with solid borders, then the remaining tags with a dash
            // pattern of 2.
            foreach (var vtags in new ILrdTagIDVector[] { commonTags, tags })
            {
                foreach (var id in vtags)
                {
                    var tag = db.GetTag(id);
                    if (tag == null)
                        continue;
                    var tid = tag.GetID().id;
                    var ttag = tag.GetValue();

                    var label = new LrdTagLabel(tag.GetValue(), TagWrapPanel);
                    label.Tag = new GarsavelTagID(tid);
                    label.EndOfTextChange =  EndOfTagTextChange;
                    //非共同的tag 設定虛線
                    if (vtags.Equals(tags))
                        label.RectangleStrokeDash = new DoubleCollection() { 2 };
                    else
                        label.RectangleStrokeDash = null;
                    this.TagWrapPanel.Children.Add(label);
                }
            }
            // A fresh panel is unchanged; only EndOfTagTextChange sets this flag back to true.
            propTag.IsChangedValue = false;
            LoadingTag.Finish();
        }
        //取得更新的結果 

        public List<LrdTagLabel> GetChangedTags()
        {
            // Result holds new labels (Tag null), edited labels (Tag set, new text) and bare
            // labels carrying only the id of a deleted tag. For example, with common {5} and
            // others {7}, renaming 5, deleting 7 and adding "y" returns label 5, label "y" and a
            // bare label 7.
            var result = new List<LrdTagLabel>();
            if ( IsChangedTags()) {

                // Every original id starts as a candidate for deletion; an id listed in both
                // vectors appears twice.
                var allVec = new ILrdTagIDVector[] { _vecCommonTags, _vecTags };
                //把全部的Tag tagid 都放入列表
                var AllRemove = new List<ulong>();
                foreach (var vtags in allVec)
                    foreach (var tagid in vtags)
                        AllRemove.Add(tagid.id);

                //篩選沒有修改到的tag
                //未修改到的則會從列表中移除
                var db = GD.DB;
                // Walks labels in panel order, so new and edited tags appear in on-screen order
                // before the deletions.
                foreach (var child in TagWrapPanel.Children)
                {
                    
                    var label = child as LrdTagLabel;
                    if (label == null)
                        continue;
                    var tagid = label.Tag as GarsavelTagID;
                    //NEW的Tag
                    if (tagid == null)
                    {
                        result.Add(label);
                        continue;
                    }

                    // The first vector holding the id decides. A labelled id found in neither
                    // vector is neither reported nor removed.
                    foreach (var vtags in allVec)
                    {   //判斷來源
                        if (vtags.Contains(tagid) == false)
                            continue;
                        var tag = db.GetTag(tagid);
                        var tagstring = tag.GetValue();
                        // Seeing the label proves the tag still exists, so one occurrence of its
                        // id leaves the deletion list. Whatever is left afterwards is reported as
                        // deleted.
                        AllRemove.Remove(tagid.id);
                        //NOT CHANGED
                        if (label.Tex == tagstring)
                            break;
                        result.Add(label);
                        break;
                    }//foreach
                }//foreach

                //把剩餘的加入列表
                foreach (var id in AllRemove)
                    result.Add(new LrdTagLabel() { Tag = new GarsavelTagID( id ) });
            }
            return result;
        }
        //Tag是否改變
        public bool IsChangedTags()
        {
            // Reflects only EndOfTagTextChange edits since the last SetTags.
            return propTag.IsChangedValue;
        }

        /// <summary>
        /// UI-》 VM 「色彩空間」為新顏色空間
        /// </summary>
        public void ChangeColorSpace()
        {
            // With no color view model loaded, the request is ignored.
            if (colorVm==null )
            {
                return;
            }
            colorVm.changeColorSpace();
        }

        //設定rating值
        public void SetRating(int val)
        {
            
            // Setting InitValue resets Value and clears the change flag through Prop.Reset.
            this.propRating.InitValue = val;
            // A value of -1 marks differing ratings across the edited items.
            this.propRating.IsMultipleValue = val == -1;
        }
        //取得rating值
        public Int32 GetRating()
        {
            return this.propRating.Value;
        }
        //Rating是否被更改
        public Boolean IsChangedRating()
        {
            return this.propRating.IsChangedValue;
        }

        //取得Tag名稱
        private string GetTagString(ILrdContentDB db, GarsavelTagID id)
        {
            // Returns "" for id 0 or for a tag the database cannot find.
            var result = "";
            if (id.id > 0)
            {
                var tag = db.GetTag(id);
                if (tag != null)
                {
                    result = tag.GetValue();
                }
            }
            return result;
        }

        //設定MetaData欄位, 編輯时，把AutoCompleteBox渲染好item列表（初始化）
        public void SetValue(CtsMetaDataId id, String val, Boolean IsMultipleValue, List<String> list)
        {
            // 当标记为 IsMultipleValue时，设置Value为null, 那么 不显示“＋” ，所以依次判断是否为null为单数，其他为复数时为“＋” 
            if (IsMultipleValue) {
                // Setting InitValue to null shows the field empty for mixed values, while
                // IsMultipleValue keeps the mixed state visible.
                val = null;
            }

            // Ids other than maker, model and creator are ignored, so no loading gif is stopped
            // for them.
            switch (id)
            {
              case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:
                    propMaker.InitValue = val;
                    propMaker.IsMultipleValue = IsMultipleValue;
                    EditMaker.ComboList = list;
                    LoadingMaker.Finish();
                    break;
                case CtsMetaDataId.CtsMetaDataId_DeviceModelName:
                    propModel.InitValue = val;
                    propModel.IsMultipleValue = IsMultipleValue;
                    EditModel.ComboList = list;
                    LoadingModel.Finish();
                    break;
                case CtsMetaDataId.CtsMetaDataId_Creator:
                    propCreator.InitValue = val;
                    propCreator.IsMultipleValue = IsMultipleValue;
                    EditCreator.ComboList = list;
                    LoadingCreator.Finish();
                    break;
            }
        }
        //設定Tag欄位
        public void SetValue(CtsMetaDataId id, ILrdTagIDVector vecTag)
        {
            // Turns a tag vector into the text-field form. One tag gives its value; two or more
            // are treated as multiple values, so the other overload sets the value to null.
            var szValue = "";
            var bIsMultipleValue = false;
            // A null or empty vector gives "", not multiple, and an empty suggestion list.
            if (vecTag != null && vecTag.Count() > 0)
            {   //兩個以上就是多個值
                if (vecTag.Count >= 2)
                    bIsMultipleValue = true;
                else
                {
                    var db = GD.DB;
                    szValue = GetTagString(db, vecTag.First());
                }
            }
            //把所有Tag轉成下拉清單
            var lst = vecTag == null ? new List<string>() : vecTag.Select(p => GetTagString(GD.DB,p)).ToList();
            // For example, two ids give bIsMultipleValue true and a list of both tag strings, and
            // the field shows empty.
            SetValue(id, szValue, bIsMultipleValue, lst);
        }

        //取得MetaData欄位
        public String GetValue(CtsMetaDataId id)
        {
            // Unknown ids return "" rather than null. A known field whose value was loaded as
            // multiple still returns null.
            var prop = GetPropData(id);
            if (prop != null)
                return prop.Value;
            return "";
        }
        //MetaData欄位是否有變動
        public Boolean IsChanged(CtsMetaDataId id)
        {
            var prop = GetPropData(id);
            if (prop != null)
                return prop.IsChangedValue;
            return false;
        }
        /// <summary>
        /// The single mapping from metadata id to Prop, shared by the getters and the focus
        /// handling.
        /// </summary>
        private Prop<string> GetPropData(CtsMetaDataId id)
        {
            switch (id)
            {
                case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:
                    return this.propMaker;
                case CtsMetaDataId.CtsMetaDataId_DeviceModelName:
                    return this.propModel;
                case CtsMetaDataId.CtsMetaDataId_Creator:
                    return this.propCreator;
            }
            // Returning null here is what makes the public getters fall back to their defaults.
            return null;
        }

        /// <summary>
        /// Treats null and "" as equal; otherwise it compares exact text.
        /// </summary>
        private Boolean IsEqualString(string str1,string str2)
        {
            if (str1 == null || str1 == "")
            {
                if (str2 == null || str2 == "")
                    return true;
            }
            if (str1 != null && str1 == str2)
                return true;
            return false;
        }
        #endregion
        //顯示loading畫面
        public void ShowLoading(Boolean bShow)
        {
            // Starts or stops all five loading gifs together. The Set methods and the color-space
            // callback also stop them one at a time.
            var lst = new GarsavelLoadingGif[] { LoadingMaker,
                LoadingModel,LoadingCreator,LoadingTag, LoadingColorSpace};
            foreach (var loading in lst)
            {
                if (bShow)
                    loading.Begin();
                else
                    loading.Finish();
            }
        }
        #region Undo button
        void UndoButton_Click(object _sender, RoutedEventArgs e)
        {
            if (_sender == null)
                return;
            // The nearest Grid ancestor is one of the GridUndo grids, whose DataContext is the
            // field's Prop. Resetting it restores the loaded value and clears its change flag.
            var parent = ((_sender as UIElement)).FindVisualParent<Grid>();
            var prop = parent?.DataContext as IFupdateproperties;
            if (prop != null)
                prop.Reset();
        }
        void UndoButton_Click_Tag(object _sender, RoutedEventArgs e)
        {
            if (_sender == null)
                return;
            // Only a button inside an LrdImageButton restores the tags.
            var parent = ((_sender as UIElement)).FindVisualParent<LrdImageButton>();
            if ( parent != null)
            {
                this.SetTags(_vecTags, _vecCommonTags);
            }
        }
        #endregion
        #region colorspace 
        
        private void FinishColorSpaceLoadeingCircle()
        {
            // Called by the color view model through stopCircleCalling, set in the constructor.
            LoadingColorSpace.Finish();
        }

        #endregion
    }
    /// <summary>
    /// Base change-tracking object; IsChangedValue raises PropertyChanged on every set, even when
    /// the value does not change.
    /// </summary>
    public class PropBase : INotifyPropertyChanged
    {   //change event
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name if anyone is listening.
        /// </summary>
        public void NotifyChanged(string prop)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }
        /// <summary>
        /// Backing field for the published change flag that the undo buttons bind to.
        /// </summary>
        Boolean _ChangedValue;
        //是否有被更改
        public Boolean IsChangedValue
        {
            get { return _ChangedValue; }
            set
            {
                _ChangedValue = value;
                this.NotifyChanged("IsChangedValue");
            }
        }
    }
    //設定MetaData資料
    public class Prop<T> : PropBase, IFupdateproperties
    {
        /// <summary>
        /// When false, Value edits update only the pending _isCahnged flag; focus handling and
        /// Reset switch this.
        /// </summary>
        private bool _enableChangedValueNotify = true;

        public bool IsChangedValueNotify
        {
            get { return _enableChangedValueNotify; }
            // Turning publishing back on copies the pending flag out, so an edit made while the
            // field had focus shows once focus leaves.
            set
            {
                _enableChangedValueNotify = value;
                if (_enableChangedValueNotify)
                    this.IsChangedValue = _isCahnged;
            }
        }
        Boolean _MultipleValue;
        //是否為多個值
        public Boolean IsMultipleValue
        {
            get { return _MultipleValue; }
            set
            {
                _MultipleValue = value;
                this.NotifyChanged("IsMultipleValue");
            }
        }
        /// <summary>
        /// Current displayed value, bound two-way by the edit controls.
        /// </summary>
        private T _Value;
        //顯示在畫面上的值，若有更改則IsChangedValue
        public T Value
        {
            get
            {
                return _Value;
            }
            // Every assignment counts as a change, even one back to the initial value. The flag
            // stays set until Reset.
            set
            {
                _Value = value;
                NotifyChanged("Value");
                this._isCahnged = true;
                if (_enableChangedValueNotify)
                    this.IsChangedValue = _isCahnged;
            }
        }

        //重設value為原始值
        public void Reset()
        {
            // Publishing is turned off while Value is reassigned, so the setter's change mark is
            // never shown. The flag is then cleared and published as false. Reset always leaves
            // publishing on, even if the field still has focus.
            this.IsChangedValueNotify = false;
            this.Value = this.InitValue;
            this._isCahnged = false;
            this.IsChangedValueNotify = true;
        }
        /// <summary>
        /// Pending change flag, kept apart from IsChangedValue so that edits are remembered while
        /// publishing is off.
        /// </summary>
        private bool _isCahnged = false;
        /// <summary>
        /// Value loaded by the caller, which Reset restores.
        /// </summary>
        private T _InitValue;
        //原始值
        public T InitValue
        {
            get { return _InitValue; }
            // Assigning a new initial value also resets Value to it and clears the change state.
            set
            {
                _InitValue = value;
                NotifyChanged("InitValue");
                this.Reset();
            }
        }
        //比較兩個值是否相等
        private Boolean IsEqualValue(T val1, T val2)
        {
            // Compares by ToString text, with null counted as ""; for a string Prop, null and ""
            // are therefore equal.
            string szVal1 = val1 == null ? "" : val1.ToString();
            string szVal2 = val2 == null ? "" : val2.ToString();

            if (szVal1 == szVal2)
                return true;
            return false;
        }
    }

}
