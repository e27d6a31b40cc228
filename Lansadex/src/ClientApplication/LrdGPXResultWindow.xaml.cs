/*
 * A modal result window for linking GPX tracks to images. It lists each image's matched position
 * and dates, lets the user tick rows, and can shift the time offset used for matching. The
 * constructor builds the grid columns and creates a GpxLinkLogic with the idList and file names.
 * That logic object feeds results back through SetResultList and EndSearch, and later saves,
 * re-searches and supplies positions. The time popup, the bIsOKPopup flag and the map view are
 * shared between the popup handlers. Re-search needs the popup to have been opened first, because
 * AdjustTimeUpdate reads its control.
 */
using Days.JalveRio;
using Days.LrdConstant;
using Days.LrdGlobalDataName;
using Days.LrdUtility;
using Days.Properties;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Days.ClientApplication
{
    public partial class LrdGPXResultWindow : Window
    {
        /// <summary>
        /// Owns the search state: the time offset (adSpan), the callbacks into this window and the
        /// save step.
        /// </summary>
        private GpxLinkLogic log = null;
        /// <summary>
        /// Set to false when the time popup opens and to true only after a re-search succeeds. On
        /// close, false means the previewed marker is put back to the selected row's position.
        /// </summary>
        private bool bIsOKPopup = false;
        /// <summary>
        /// Null until SetAdjustTime_Click first loads the popup resource; AdjustTimeUpdate and
        /// ClosedTimePopup use it without a null check.
        /// </summary>
        private Popup? pop = null;

        public LrdGPXResultWindow(string[] filenames, List<LrdImageItem.ImageFile> idList)
        {
            InitializeComponent();

            GPXLoading.Begin(70);

            // Each entry pairs a header text and width with a DataTemplate resource key for the
            // cell.
            var headers = new[]
            {
                new { Output = true, Title = Days.Properties.Resources.RES_strOK, Width = 40, Resource="CellCheckBox" },
                new { Output = true, Title = Days.Properties.Resources.RES_strThumbnail, Width = 100, Resource="CellThumbnail" },
                new { Output = true, Title = Days.Properties.Resources.RES_v07_strLatitude, Width = 100, Resource="Celllat" },
                new { Output = true, Title = Days.Properties.Resources.RES_v07_strLongitude, Width = 100, Resource="CelllonTextBox" },
                new { Output = true, Title = Days.Properties.Resources.RES_v07_strGpxDate, Width = 140, Resource="CellGDTextBox" },
                new { Output = true, Title = Days.Properties.Resources.RES_strShootDate, Width = 140, Resource="CellTDTextBox" },
                new { Output = true, Title = Days.Properties.Resources.RES_v07_strMap, Width = 50, Resource="Cellbutton" },
            };

            // Columns are inserted at positions 0 to 6 in array order, so they come before any
            // columns the grid view already has.
            int index = 0;
            foreach (var h in headers)
            {
                GridViewColumn col = new GridViewColumn();
                GridViewColumnHeader columnHeader = new GridViewColumnHeader();
                columnHeader.Content = h.Title;
                col.Header = columnHeader;
                col.Width = h.Width;
                // If the resource key is not found, the template is null.
                col.CellTemplate = TryFindResource(h.Resource) as DataTemplate;

                DetailGridView.Columns.Insert(index++, col);
            }

            // The callbacks are wired right after construction, so later results and end-of-search
            // signals reach this window.
            log = new GpxLinkLogic(filenames, idList);
            log.SetResultListItem = new GpxLinkLogic.SetResultListHandler(SetResultList);
            log.EndOfSearch = new GpxLinkLogic.EndOfSearchHandler(EndSearch);

            // The map column starts collapsed to zero width, which makes the map buttons open an
            // external browser instead.
            CloseMap();
        }
        private void CloseMap()
        {
            WebB.Width = 0;
            this.ResGrid.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
        }
        private void EndSearch()
        {
            GPXLoading.Finish();
        }

        private void win_loaded(object sender, RoutedEventArgs e)
        {
            // Lets the window be dragged by pressing the left mouse button anywhere on the result
            // grid.
            ResGrid.MouseLeftButtonDown += (a, ee) => { DragMove(); };

            try
            {
                // Reaches the browser control's hidden ActiveX object by reflection and sets its
                // Silent property to true, which suppresses the browser's own dialog boxes. Any
                // failure is ignored and the browser is left as it is.
                PropertyInfo? pInfo = typeof(WebBrowser).GetProperty("AxIWebBrowser2",
                            BindingFlags.NonPublic | BindingFlags.Instance);
                if (pInfo != null)
                {
                    object? obj =
                        pInfo.GetValue(WebB, null);
                    if (obj != null)
                        obj.GetType().InvokeMember(
                            "Silent", BindingFlags.SetProperty,
                            null, obj, new object[] { true });
                }
            }
            catch { }
        }

        public void ShowDialogWindow(GPXAddMapToPropertyHandler handle)
        {
            // The handler must be set before ShowDialog blocks, so the save step can use it while
            // the dialog is open.
            log.GPXAddMapToPropertyLog = handle;

            ShowDialog();
        }

        private void gpx_Checkbox(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox? cb = sender as CheckBox;
                if (cb == null) return;
                // Each row's checkbox carries its GpxLinkResult in Tag; checking or unchecking
                // only flips that item's IsCheckBox flag.
                GpxLinkResult? glr = cb.Tag as GpxLinkResult;
                if (glr == null) return;
                glr.IsCheckBox = true;
            }
            catch (NullReferenceException)
            {
            }
        }
        private void gpx_uCheckbox(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox? cb = sender as CheckBox;
                if (cb == null) return;
                GpxLinkResult? glr = cb.Tag as GpxLinkResult;
                if (glr == null) return;
                glr.IsCheckBox = false;
            }
            catch (NullReferenceException)
            {
            }
        }
        internal void SetResultList(List<GpxLinkResult> list)
        {
            // Replaces the whole item source. The first row is selected only when there is at
            // least one result, so an empty list leaves nothing selected.
            GpxResultView.ItemsSource = list;
            if (list.Count > 0) GpxResultView.SelectedIndex = 0;
        }
        private void GPX_MapDisplay(object sender, RoutedEventArgs e)
        {
            Button? b = sender as Button;
            if (b == null) return;
            GpxLinkResult? glr = b.Tag as GpxLinkResult;
            // Selects the clicked row before the null check; a Tag that is not a result clears the
            // selection.
            GpxResultView.SelectedItem = glr;
            if (glr == null) return;

            try
            {
                // A zero map width means the embedded map is hidden. The coordinates are then sent
                // as a map query through explorer; otherwise a marker is placed in the embedded
                // map.
                if (WebB.Width == 0)
                {
                    string loc_str = glr.latitude.ConvertForAddress()
                                    + ","
                                    + glr.longitude.ConvertForAddress();
                    System.Diagnostics.Process.Start("explorer", "https://maps.google.com/maps?q=" + loc_str);
                }
                else
                {
                    SetMarkerPoint(glr.longitude, glr.latitude);
                }
            }
            catch (COMException)
            {
            }
            catch
            {
            }
        }
        private async void Research_Clik(object sender, RoutedEventArgs e)
        {
            GPXLoading.Begin(70);

            try
            {
                // Throws if the time popup was never opened, because pop is still null. The catch
                // swallows it and only EndSearch runs.
                AdjustTimeUpdate();

                // Asset items and link results are rebuilt only when bSearchClip is set; DataSync
                // runs in every successful path.
                if (log.bSearchClip)
                {
                    await log.GetAssetItems();

                    await log.CreateLinkResListAndSet();
                }
                await log.DataSync();

                // Marks the new offset as applied before closing the popup, so ClosedTimePopup
                // keeps the previewed marker.
                bIsOKPopup = true;
                if (pop != null) pop.IsOpen = false;

            }
            catch
            { }
            finally
            {
                EndSearch();
            }
        }

        private void SetAdjustTime_Click(object sender, RoutedEventArgs e)
        {
            pop = TryFindResource("TimeSpanSettingPopup") as Popup;

            // The control starts from the current log.adSpan, so reopening shows the offset
            // applied last.
            LrdDateTimeEditControl time_ctrl = new LrdDateTimeEditControl(true, log.adSpan);
            time_ctrl.SpanChanged += SpanChanged;
            time_ctrl.Margin = new Thickness(0, 10, 10, 10);
            time_ctrl.HideCalendarButtton();

            bool flag = false;
            // Casting pop.Child to Grid assumes the popup resource's child is a Grid.
            foreach (var child in (pop.Child as Grid).Children)
            {
                if (child is LrdDateTimeEditControl)
                {
                    flag = true;
                    break;
                }
            }
            if (!flag) // 二度目の呼び出し時はAddしない
                (pop.Child as Grid).Children.Add(time_ctrl);

            pop.PlacementTarget = sender as Button;
            pop.StaysOpen = false;
            // The handler is added on every open and removed in ClosedTimePopup, so at most one
            // subscription is active at a time.
            pop.Closed += ClosedTimePopup;

            pop.IsOpen = true;

            bIsOKPopup = false;
            GpxLinkResult? glr = GpxResultView.SelectedItem as GpxLinkResult;
            if (glr == null) return;
            SetMarkerPoint(glr.longitude, glr.latitude);
        }

        private async void SpanChanged(object time_ctrl)
        {
            try
            {
                GpxLinkResult? glr = GpxResultView.SelectedItem as GpxLinkResult;
                if (glr == null) return;

                LrdDateTimeEditControl? ctrl = time_ctrl as LrdDateTimeEditControl;
                if (ctrl == null) return;

                var dif_time = ctrl.GetDiffTimeSpanString();

                // Asks for the position at the selected image's time shifted by the edited span.
                // Item1 is used as latitude and Item2 as longitude, which gives a preview without
                // changing the stored offset.
                Tuple<double, double, string, string>? ti = await log.getGPXData(glr.imageAsset.DTime, dif_time.Item1);
                if (ti != null)
                {
                    SetMarkerPoint(ti.Item2, ti.Item1);
                }
            }
            catch { }
        }
        private void ClosedTimePopup(object? sender, EventArgs e)
        {
            // Unsubscribes first so the next open does not run this handler twice.
            pop.Closed -= ClosedTimePopup;

            SetEvent();

            if (!bIsOKPopup)
            {
                GpxLinkResult? glr = GpxResultView.SelectedItem as GpxLinkResult;
                if (glr == null) return;
                SetMarkerPoint(glr.longitude, glr.latitude);
            }
        }

        private void AdjustTimeUpdate()
        {
            LrdDateTimeEditControl? ctrl = null;
            // Takes the first LrdDateTimeEditControl in the popup grid. Item2 is the display text
            // and Item1 becomes the offset used by later searches.
            foreach (var child in (pop.Child as Grid).Children)
            {
                ctrl = child as LrdDateTimeEditControl;
                if (ctrl != null) break;
            }

            var dif_time = ctrl.GetDiffTimeSpanString();
            AdTimeTextBlock.Text = dif_time.Item2;

            log.adSpan = dif_time.Item1;
        }
        private async void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GPXLoading.Begin(70);
                await log.SaveResultToDB();
            }
            catch
            {
                return;
            }
            finally
            {
                GPXLoading.Finish();
            }

            // The dialog closes with true only when saving succeeds; on failure it stays open.
            DialogResult = true;
        }
        private void Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void win_Closed(object? sender, EventArgs e)
        {
        }

        // -------------------------------------------------------------
        // Google Mapリソース

        private void WebBComplete(object sender, EventArgs e)
        {
            try
            {
                if (WebB.ActualWidth == 0) return;
                SetEvent();

                // The track callback is hooked only when the map is visible after the page loads.
                log.SetTrackData = SetTrackData;
            }
            catch { }
        }

        private void SetEvent()
        {
        }

        private void WebB_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private async Task SetTrackData(List<double[]> list)
        {
            // Returns right away while the map is hidden, so track data has no effect then.
            if (WebB.ActualWidth == 0) return;

            foreach (double[] dat in list)
            {
                try
                {
                    await Task.Delay(0);
                }
                catch (IOException)
                { }
                catch (NullReferenceException)
                { }
                catch (FileFormatException)
                { }
                catch
                { }
            }

            SetEvent();
        }

        private void SetMarkerPoint(double lon, double lat)
        {
            try
            {
                if (WebB.ActualWidth == 0) return;
                // Argument order matches the script function: longitude first, then latitude.
                // Every exception is swallowed, so map errors never reach the dialog.
                WebB.InvokeScript("addMarker", lon, lat);
                SetEvent();
            }
            catch (IOException)
            { }
            catch (NullReferenceException)
            { }
            catch (FileFormatException)
            { }
            catch (COMException)
            { }
            catch
            { }
        }
    }
}
