/*
 * Holds the state behind a thumbnail list box: the bound PhotoList, the selected item or items,
 * the item to scroll to and the selection mode, each raising change notification through
 * OnPropertyChanged. The list view forwards its list, selection and mode calls here.
 */
using Days.JalveRio;
using EvnoTo;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using Days.LrdUtility;
using Reactive.Bindings;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Days.ClientApplication
{
    public class LrdThumbanilViewVM : ViewModelsBase
    {
        private ImageFile _selectedItem;
        private ImageFile _scrollItem;
        private IList<ImageFile> _selectedItems;
        /// <summary>
        /// Each instance starts with its own PhotoList built from the global data's DB.
        /// </summary>
        internal PhotoList ImageLists = new PhotoList(LrdGlobalData.GetInstance().DB);
        private System.Windows.Controls.SelectionMode _SelectionMode;

        public LrdThumbanilViewVM()
        {
            SelectedItems= new List<ImageFile>();
        }
        public ImageFile SelectedItem
        {
            get { return _selectedItem; }
            set { _selectedItem = value; OnPropertyChanged("SelectedItem"); }
        }

        public ImageFile ScrollItem
        {
            get { return _scrollItem; }
            set { _scrollItem = value; OnPropertyChanged("ScrollItem"); }
        }


        public IList<ImageFile> SelectedItems
        {
            get { return _selectedItems; }
            set { _selectedItems = value; OnPropertyChanged("SelectedItems"); }
        }

        public System.Windows.Controls.SelectionMode SelectionMode
        {
            get { return _SelectionMode; }
            set { _SelectionMode = value; OnPropertyChanged("SelectionMode"); }
        }

        /// <summary>
        /// Yields ids lazily on each enumeration, in selection order. Items without a Guid are
        /// skipped, so the count can be smaller than SelectedItems.
        /// </summary>
        public IEnumerable<ulong> GetSelectedList()
        {
            foreach (ImageFile imageFile in SelectedItems)
            {
                if (imageFile.Guid == null) continue;
                yield return imageFile.Guid.id;
            }
        }

        /// <summary>
        /// イ［の取得
        /// </summary>
        /// <returns></returns>
        public PhotoList GetPhotoList()
        {
            return ImageLists;
        }

        /// <summary>
        /// イ［设定
        /// </summary>
        /// <param name="list"></param>
        public void SetListData(PhotoList list)
        {
            // Only this reference is replaced. A control that took the old list as its ItemsSource
            // keeps showing the old one.
            ImageLists = list;
        }

        /// <summary>
        /// 弊庆取扱モ[ド设定
        /// </summary>
        /// <param name="mode">true:モu|ドfalse:ャモu|ド</param>
        public void SetSelectionMode(bool mode)
        {
            // true selects Multiple, where clicks toggle items; false selects Extended, the list
            // box's usual modifier-key selection. IsMultiSelectionMode reports true only for
            // Multiple.
            if (mode) SelectionMode = System.Windows.Controls.SelectionMode.Multiple;
            else SelectionMode = System.Windows.Controls.SelectionMode.Extended;
        }

        /// <summary>
        /// 弊庆取扱モ[ド取得
        /// </summary>
        public bool IsMultiSelectionMode()
        {
            return SelectionMode == System.Windows.Controls.SelectionMode.Multiple;
        }

        /// <summary>
        /// 指定イメージを選択状態にする
        /// </summary>
        public bool ScrollIntoView(ImageFile ifile)
        {
            // ScrollItem is set before SelectedItem, so its change notification goes out first.
            // The method always returns true.
            ScrollItem = ifile;
            SelectedItem = ifile;

            return true;
        }
    }
}
