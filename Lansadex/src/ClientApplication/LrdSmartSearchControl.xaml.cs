/*
 * Drives one row of a smart-search condition list. The row's view model arrives through the mSSVM
 * dependency property, whose callback wires the category combo, tag list and favorite stars to it.
 * On load the row finds its enclosing ListBox, takes that list's view model for adding and
 * removing rows, selects itself and signals InitEvent. While a category dropdown is open, entries
 * already chosen in other rows are disabled, and all are enabled again on close.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using Days.Tools;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Days.ClientApplication
{
  /// <summary>
  /// LrdSmartSearchControl.xaml の相互作用ロジック
  /// </summary>
  public partial class LrdSmartSearchControl : UserControl
  {
    #region +++++++++++++++++++++++++ Read/Write(Dependency的) +++++++++++++++
    public LrdSmartSearchControl_VM mSSVM
    {
      get { return (LrdSmartSearchControl_VM)GetValue(mSSVMProperty); }
      set { SetValue(mSSVMProperty, value); }
    }

    /// <summary>
    /// Registered with a change callback, so assigning a view model from XAML or code rewires the
    /// row at once.
    /// </summary>
    public static readonly DependencyProperty mSSVMProperty =
    DependencyProperty.Register(
      "mSSVM"
      , typeof( LrdSmartSearchControl_VM )
      , typeof( LrdSmartSearchControl )
      , new PropertyMetadata( null, OnSSVMChanged ) );

    public static void OnSSVMChanged(
                        DependencyObject d, DependencyPropertyChangedEventArgs e )
    {
      var SSC = d as LrdSmartSearchControl;
      if( SSC is null ) {
        return;
      }

      SSC.DataContext = e.NewValue;

      // When the new value is null or not a LrdSmartSearchControl_VM, the item sources are cleared.
      SSC.CategolyCombo.ItemsSource = ( e.NewValue as LrdSmartSearchControl_VM )?.insertItems;

      SSC.TagList.ItemsSource = ( e.NewValue as LrdSmartSearchControl_VM )?.TagListVM;

      SSC.SSVM = ( e.NewValue as LrdSmartSearchControl_VM );

      // The stars show the row's level; their ChangeEvent writes a new one back.
      if( SSC.SSVM is null ) {
        return;
      }
      // Runs only for a non-null view model; a null one leaves the stars as they were.
      SSC.SearchFavorite.SetFavoriteLevel( SSC.SSVM.FavoriteLevel );
    }
    #endregion

    /// <summary>
    /// Private copy of mSSVM used by the handlers; it becomes null when mSSVM is cleared.
    /// </summary>
    private LrdSmartSearchControl_VM SSVM;
    private LrdSmartSearchListBox_VM SSLBVM;

    private LrdGlobalData GD = LrdGlobalData.GetInstance();


    public LrdSmartSearchControl()
    {
      this.InitializeComponent();

      // Read right after InitializeComponent, before any mSSVM is assigned, so this only holds a
      // value set elsewhere in XAML; Smart_Loaded takes the list's view model from the enclosing
      // ListBox.
      this.SSLBVM = this.DataContext as LrdSmartSearchListBox_VM;

      this.SearchFavorite.ChangeEvent += () => {
        if( this.SSVM != null ) {
          this.SSVM.FavoriteLevel = this.SearchFavorite.GetFavLevel();
        }
      };

      // Both range combos share the same three unit strings.
      string[] tag
        = { 
            Properties.Resources.RES_v03_strKiro, 
            Properties.Resources.RES_v03_strMega, 
            Properties.Resources.RES_v03_strGiga
          };

      this.FromCom.ItemsSource = tag;
      this.ToCom.ItemsSource = tag;

      // Each range box keeps a reference to the other one.
      this.FromTextD.otherBox = this.ToTextD;
      this.ToTextD.otherBox = this.FromTextD;
    }

    public LrdSmartSearchControl( ListBox box, string select, ulong id = 0U )
    {
      this.InitializeComponent();
    }


    //  コントロールのロード後の処理（こちらから発行する初期化）
    private void Smart_Loaded( object sender, RoutedEventArgs e )
    {
      // Nearest ListBox ancestor; when found, its view model replaces the one read in the
      // constructor, and the row is selected, given its initial category and focused.
      var itemlist = VirtualTreeTools.FindVisualParent<ListBox>( this );
      if( itemlist != null ) {
        this.SSLBVM = itemlist.DataContext as LrdSmartSearchListBox_VM;
        itemlist.SelectedItem = this;
        this.SSVM.SelectedItem = this.SSVM.InitString;
        this.SearchText.Focus();
      }
      // Set even without an enclosing ListBox, so whatever waits on it is released.
      this.SSVM.InitEvent.Set();
    }

    private void SmartSearch_PreviewMouseup( object sender, RoutedEventArgs e )
    {
      var itemlist = VirtualTreeTools.FindVisualParent<ListBox>( this );
      if( itemlist != null ) {
        itemlist.SelectedItem = this;

        // Clicks on the row's own controls keep their normal handling; only a press on the row
        // itself opens the calendar, and only when the category is the shooting date.
        if( e.Source is ComboBox ) {
          return;
        }
        if( e.Source is Button ) {
          return;
        }
        if( e.Source is TextBlock ) {
          return;
        }
        // The + and x buttons' click comes from their Image, inside the LrdImageButton.
        if( e.Source is LrdImageButton || ( e.Source is UIElement u && VirtualTreeTools.FindVisualParent<LrdImageButton>( u ) != null ) ) {
          return;
        }
        if( SSVM?.SelectedItemString == Properties.Resources.RES_strShootDate ) {
          SSVM?.Calendar();
        }

      }
    }

    // The row's buttons: add a condition after this row, remove this row.
    private void NextConditionButton_Click( object sender, RoutedEventArgs e )
    {
      this.SSLBVM?.AddCondition( this.SSVM );
    }

    private void ClearButton_Click( object sender, RoutedEventArgs e )
    {
      this.SSLBVM?.RemoveCondition( this.SSVM );
    }

    // The tags (or types) chosen in the row's list, kept in its view model.
    private void TagList_SelectionChanged( object sender, SelectionChangedEventArgs e )
    {
      if( this.SSVM == null ) {
        return;
      }
      // Removals first, then additions, so SelectedTagItems mirrors the list's selection.
      foreach( TagClass tag in e.RemovedItems ) {
        this.SSVM.SelectedTagItems.Remove( tag );
      }
      foreach( TagClass tag in e.AddedItems ) {
        this.SSVM.SelectedTagItems.Add( tag );
      }
    }

    private void DropdownOpened( object sender, EventArgs e )
    {
      Application.Current.Dispatcher.BeginInvoke( new Action( () =>
        {
          try {
            // Deferred with BeginInvoke so the dropdown items have containers when they are looked
            // up. Each chosen category holds a 1-based Value: Value 3 disables item index 2,
            // unless that is this combo's own current choice. Errors are swallowed and leave the
            // items as they were.
            foreach( var x in LrdSmartSearchControl_VM.SelectedCategory ) {
              if( this.CategolyCombo.SelectedIndex != x.Value - 1 ) {
                var combo
                = this.CategolyCombo.ItemContainerGenerator.ContainerFromIndex( x.Value - 1 );
                if( combo != null ) {
                  ( ( ComboBoxItem )combo ).IsEnabled = false;
                }
              }
            }
          }
          catch { }
        } )
      );
    }

    private void DropdownClosed( object sender, EventArgs e )
    {
      // Enables every item again, undoing DropdownOpened; items with no container yet are skipped.
      for( int i = 0; i < this.CategolyCombo.Items.Count; i++ ) {
        var combo = this.CategolyCombo.ItemContainerGenerator.ContainerFromIndex( i );
        if( combo != null ) {
          ( ( ComboBoxItem )combo ).IsEnabled = true;
        }
      }
    }
  }
}
