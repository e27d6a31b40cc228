/*
 * A behavior for any UIElement that widens column 2 of a MainWindow's SearchGrid when the element
 * gets a left-button press, and hands the same open/close routine to binding through
 * AppendPropertyOpenAction. The window arrives through the bindable "main" property, whose change
 * callback copies it into the static main_s. The routine reads only that static field, so every
 * instance acts on the window set most recently. Opening uses distWidthOrig[4] as the target
 * width. Closing animates from that stored width down to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
    [TypeConstraint( typeof(UIElement) )]
    internal class LrdMainWindow_SearchButton : Behavior<UIElement>
    {
        #region DependencyProperty

        /// <summary>
        /// AppendPropertyOpenAction用DependencyProperty
        /// </summary>
        public static readonly DependencyProperty AppendPropertyOpenActionProperty =
            DependencyProperty.Register(
                "AppendPropertyOpenAction",
                typeof(Action<bool,bool>),
                typeof(LrdMainWindow_SearchButton),
                new PropertyMetadata( null ) );

        /// <summary>
        /// mainプロパティ用DependencyProperty
        /// </summary>
        public static readonly DependencyProperty mainProperty =
            DependencyProperty.Register(
                "main",
                typeof(MainWindow),
                typeof(LrdMainWindow_SearchButton),
                new PropertyMetadata( new PropertyChangedCallback( MainChanged ) ) );
        #endregion
        #region アタッチプロパティ

        /// <summary>
        /// AppendPropertyOpenActionプロパティ
        /// </summary>
        public Action<bool, bool> AppendPropertyOpenAction
        {
            get { return (Action<bool, bool>)GetValue( AppendPropertyOpenActionProperty ); }
            set { SetValue( AppendPropertyOpenActionProperty, value ); }
        }

        /// <summary>
        /// mainプロパティ
        /// </summary>
        public MainWindow main
        {
            get { return (MainWindow)GetValue( mainProperty ); }
            set { SetValue( mainProperty, value ); }
        }
        #endregion

        /// <summary>
        /// Shared by all instances and null until "main" is set. While it is null, ExpandSearch
        /// returns without doing anything.
        /// </summary>
        public static MainWindow main_s;
        private static void MainChanged( DependencyObject d, DependencyPropertyChangedEventArgs e )
        {
            main_s = e.NewValue as MainWindow;
        }

        protected override void OnAttached()
        {
            // The Preview (tunneling) event fires before child elements of the associated element
            // handle the press.
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.Clicked;

            // SetCurrentValue keeps any binding on the property in place, so a bound source can
            // receive the routine and call it later.
            this.SetCurrentValue( AppendPropertyOpenActionProperty, ExpandSearch );
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.Clicked;
        }

        /// <summary>
        /// A press only ever opens, with animation. Closing is possible only through the published
        /// action.
        /// </summary>
        private void Clicked( object? sender, EventArgs e )
        {
            ExpandSearch( true,false );
        }

        /// <summary>
        /// A field initializer cannot use "this", which is why the lambda goes through the static
        /// main_s.
        /// </summary>
        System.Action<bool,bool> ExpandSearch = ( bool bOpen, bool bNotAnimation )=>
        {
            if ( main_s == null ) return;

            if ( bOpen )
            {
                // Opens only when the column is fully collapsed, so repeated presses on an open
                // panel do nothing.
                if ( main_s.SearchGrid.ColumnDefinitions[2].ActualWidth == 0.0d )
                {
                    main_s.distWidth = main_s.distWidthOrig[4];
                    double distOld = main_s.SearchGrid.ColumnDefinitions[2].ActualWidth;
                    // With bNotAnimation, the column jumps straight to distWidth star units.
                    // Otherwise ApplyGridLength moves column 2 from distOld to distWidth.
                    if ( bNotAnimation )
                        main_s.SearchGrid.ColumnDefinitions[2].Width = new GridLength( main_s.distWidth, GridUnitType.Star );
                    else
                        main_s.ApplyGridLength( main_s.SearchGrid, distOld, main_s.distWidth, 2, true );
                }
            }
            else
            {
                if ( main_s.SearchGrid.ColumnDefinitions[2].ActualWidth != 0.0d )
                {
                    main_s.distWidth = 0.0d;
                    // The start point is the stored original width, not the current ActualWidth.
                    // bNotAnimation has no effect when closing.
                    double distOld = main_s.distWidthOrig[4];
                    main_s.ApplyGridLength( main_s.SearchGrid, distOld, main_s.distWidth, 2, true );
                }
            }
        };

    }
}
