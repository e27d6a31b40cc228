using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Days.JalveRio;
using Microsoft.Xaml.Behaviors;

namespace Days.ClientApplication
{
    /// <summary>
    /// In this project, Use CalendarDisPlayBehavior for choice perid display calendar  
    /// This class can call displaing of SelectCalendarDialog using select period  
    /// </summary>
    [TypeConstraint(typeof(UserControl))]
    internal class CalendarDialogBehavior : Behavior<UserControl>
    {
        /// <summary>
        /// Assign event to associated object
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.PreviewMouseLeftButtonDown += Clicked;
        }

        /// <summary>
        /// Detach events from the associated object
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= Clicked;
        }

        /// <summary>
        /// A click on the control opens the dialog; DialogVisible is set back at once (the dialog is
        /// modal), so the next click opens it again.
        /// </summary>
        private void Clicked(object sender, EventArgs e)
        {
            SetDialogVisible(this, true);
            SetDialogVisible(this, false);
        }

        /// <summary>
        /// Attached dependency property "DialogVisible"
        /// When DialogVisible is set True, display dialog
        /// </summary>
        public static readonly DependencyProperty DialogVisibleProperty =
            DependencyProperty.RegisterAttached("DialogVisible", typeof(bool), typeof(CalendarDialogBehavior), new PropertyMetadata(false, OnDialogVisibleChange));

        /// <summary>
        /// Attached dependency property "StartDate"
        /// Set StartDate with StartDate value
        /// </summary>
        public static readonly DependencyProperty StartDateProperty =
            DependencyProperty.RegisterAttached("StartDate", typeof(DateTime), typeof(CalendarDialogBehavior), new PropertyMetadata(DateTime.MinValue));

        /// <summary>
        /// Attached dependency property "EndDate"
        /// Set EndDate with EndDate value
        /// </summary>
        public static readonly DependencyProperty EndDateProperty =
            DependencyProperty.RegisterAttached("EndDate", typeof(DateTime), typeof(CalendarDialogBehavior), new PropertyMetadata(DateTime.MinValue));

        public static readonly DependencyProperty ReturnValueProperty =
            DependencyProperty.RegisterAttached("ReturnValue", typeof(bool), typeof(CalendarDialogBehavior), new PropertyMetadata(false));

#region userset
        public static void SetDialogVisible(DependencyObject source, bool value)
        {
            source.SetValue(DialogVisibleProperty, value);
        }

        public static bool GetDialogVisible(DependencyObject source)
        {
            return (bool)source.GetValue(DialogVisibleProperty);
        }
        #endregion

        #region userset
        public static void SetStartDate(DependencyObject source, DateTime value)
        {
            source.SetValue(StartDateProperty, value);
        }

        public static DateTime GetStartDate(DependencyObject source)
        {
            return (DateTime)source.GetValue(StartDateProperty);
        }
        #endregion

        #region userset
        public static void SetEndDate(DependencyObject source, DateTime value)
        {
            source.SetValue(EndDateProperty, value);
        }

        public static DateTime GetEndDate(DependencyObject source)
        {
            return (DateTime)source.GetValue(EndDateProperty);
        }
        #endregion

        #region userset
        public static void SetReturnValue(DependencyObject source, bool value)
        {
            source.SetValue(ReturnValueProperty, value);
        }

        public static bool GetReturnValue(DependencyObject source)
        {
            return (bool)source.GetValue(ReturnValueProperty);
        }
        #endregion

        /// <summary>
        /// Listen OnDilogVisible propaty change event
        /// When Behavior setting OnDilogVisible, SelectCalendarWindow dialog execute 
        /// when dialog close, can get new select hstorydate date
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDialogVisibleChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //Show the window with the AssociatedObject is OpenPeriodCalendarDialog(when OpenPeriodCalendarDialog used by MainWindow) as the parent
            UserControl rootCtrl = (d as CalendarDialogBehavior)?.AssociatedObject;

            if ((bool)e.NewValue)
            {
                LrdSearchSelectCalendarWindow modalCalendarDialog = new LrdSearchSelectCalendarWindow();
                // The dialog's top-left corner goes on the host control's top-left corner in
                // screen coordinates.
                Point? relativePoint = (d as CalendarDialogBehavior)?.AssociatedObject.PointToScreen(new Point(0, 0));

                modalCalendarDialog.DataContext = rootCtrl?.DataContext;

                if (rootCtrl != null)
                    modalCalendarDialog.Owner = Window.GetWindow(rootCtrl);

                modalCalendarDialog.Left = relativePoint != null ? relativePoint.GetValueOrDefault().X : 0;
                modalCalendarDialog.Top = relativePoint != null ? relativePoint.GetValueOrDefault().Y : 0;

                modalCalendarDialog.SetStartDate(GetStartDate(d));
                modalCalendarDialog.SetEndDate(GetEndDate(d));

                // ShowDialog blocks until the dialog closes. The dates are only written back after
                // that.
                bool? bSucceed = modalCalendarDialog.ShowDialog();
                
                // ShowDialog returns a nullable bool, so a null result from closing the window
                // counts as cancel, the same as false.
                if (bSucceed == true)
                {
                    // do OK
                    SetStartDate(d, modalCalendarDialog.StartDate());
                    SetEndDate(d, modalCalendarDialog.EndDate());
                }
                else
                {
                    // do cancel
                    DateTime curDate = DateTime.Today;
                    if (GetStartDate(d) == default(DateTime))
                    {
                        SetStartDate(d, curDate);
                    }
                    if (GetEndDate(d) == default(DateTime))
                    {
                        SetEndDate(d, curDate);
                    }
                }
                // This is set after the dates so that a listener on ReturnValue already sees the
                // final StartDate and EndDate.
                SetReturnValue(d, bSucceed == true);
            }
        }
    }
}
