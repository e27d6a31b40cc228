/*
 * Keeps a marker list for a multi-range preview slider in step between a web view and the WPF
 * side, and holds the range and selection values the slider binds to. The web side hands over a
 * marker set through setMarkerList(markerInfos), which parks it in MWVM.tempMarkerList and records
 * its base id. Once the WPF-side id in markerWpfInit matches that id, the parameterless
 * setMarkerList() copies the parked markers into MWVM.markerList and bumps MWVM.updateSlider.
 * Single marker edits go through updateMarkerInfo, while SetMarkerPosition and GetCurrentMarker
 * work out a change from a play position and report it through the MarkerUpdate callback. MWVM
 * must be assigned before any marker method runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using Days.LrdUtility;
using Reactive.Bindings;

namespace Days.ClientApplication
{
    public class LrdMultiRangePreviewSliderVm : INotifyPropertyChanged
    {
        private string? FocusMarkerId;

        internal LrdMultiRangePreviewSlider View { get; set; }

        public event PropertyChangedEventHandler? PropertyChanged;

        private void NotifyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        private bool _IsPosVisible = true;

        public bool IsPosVisible
        {
            set
            {
                _IsPosVisible = value;
                NotifyChanged("IsPosVisible");
            }

            get { return _IsPosVisible; }
        }

        public ReactiveProperty<double> SelectionStart { private set; get; } = new ReactiveProperty<double>(0.0);
        public ReactiveProperty<double> SelectionEnd { private set; get; } = new ReactiveProperty<double>(1.0);

        public ReactiveProperty<double> ValueIn { private set; get; } = new ReactiveProperty<double>(0.0);
        public ReactiveProperty<bool> IsEnableValueInOut { private set; get; } = new ReactiveProperty<bool>(true);

        public ReactiveProperty<double> ValueOut { private set; get; } = new ReactiveProperty<double>(0.0);

        /// <summary>
        /// Base ids of the marker set as reported by the WPF side and by the web side; the
        /// constructor's merged subscription applies the parked markers only when both are
        /// non-empty and equal.
        /// </summary>
        public ReactiveProperty<string> markerWpfInit { private set; get; } = new ReactiveProperty<string>();
        public ReactiveProperty<string> markerWebInit { private set; get; } = new ReactiveProperty<string>();

        /// <summary>
        /// WebViewが最初にsetMarkerList()を呼んだとき、プレイヤー未初期化でダイアログが表示される問題への対策。
        /// WPFの再生ポジション設定完了後に保留したsetMarkerList()を再実行する。
        /// </summary>
        internal bool _pendingMarkerApply = false;

        public MainWindow_VM MWVM = null;

        public LrdMultiRangePreviewSliderVm()
        {
            // A change to either id re-runs the check, so whichever side reports second triggers
            // the apply.
            Observable.Merge(markerWpfInit, markerWebInit).Subscribe((p) =>
            {
                if (!string.IsNullOrEmpty(markerWpfInit.Value) && !string.IsNullOrEmpty(markerWebInit.Value) &&
                    markerWpfInit.Value == markerWebInit.Value)
                {
                    setMarkerList();
                }
                // IDが異なる場合はsetMarkerList()を呼ばない（フラグのクリアはsetMarkerList()内で行う）
            });
        }

        public void updateMarkerIdInfo(markerIdChange info)
        {
            // Only the first marker with the old id is renamed; when none matches, nothing
            // happens.
            markerInfo? mkInfo = MWVM.markerList.FirstOrDefault((markerInfo p) => p.id == info.id);
            if (mkInfo != null)
            {
                mkInfo.id = info.newId;
            }
        }






        /// <summary>
        /// Sorts the incoming marker into one of three cases: an unknown id is new, a known id with
        /// inPoint 0 and duration 0 is a deletion, and anything else overwrites color, comment and
        /// range.
        /// </summary>
        public void updateMarkerInfo(markerInfo info)
        {

            markerInfo? mkInfo = MWVM.markerList.FirstOrDefault((markerInfo p) => p.id == info.id);
            if (mkInfo == null)
            {
               // New
               var list=MWVM.tempMarkerList?.markers?.ToList();
               // Without a parked marker set the new marker is dropped entirely, so neither the
               // live list nor the view gets it.
               if(list==null)
               return;

                list.Add(info);
                // The parked array is rebuilt with the marker appended, so a later setMarkerList()
                // reload keeps it.
                MWVM.tempMarkerList.markers = list.ToArray();

                MWVM.markerList.Add(info);
                View?.AddMarkerSlider(info);
                return;
            }

            if (info.range.inPoint == 0 && info.range.duration == 0)
            {
                //Delete
                string deleteId = mkInfo.id;
                List<markerInfo> newList= MWVM.tempMarkerList.markers.ToList();

                // Removes every entry sharing the id from both the parked array and the live list,
                // not just the first.
                newList.RemoveAll(x=>x.id==deleteId);

                MWVM.tempMarkerList.markers = newList.ToArray();

                MWVM.markerList.RemoveAll(p => p.id == deleteId);
                View?.RemoveMarkerSliders(deleteId);
                return;
            }

            //Update
            mkInfo.color = info.color;
            mkInfo.comment = info.comment;
            mkInfo.range = info.range;
            // Only a "color" change is raised even though comment and range were also overwritten;
            // the view is told separately.
            mkInfo.NotifyChanged("color");
            View?.UpdateMarkerSlider(info);
        }

        public void setMarkerList(markerInfos list)
        {
            MWVM.tempMarkerList = list;

            // A null set clears the web id, so the merged check cannot match until a new set
            // arrives.
            if (list == null)
            {
                markerWebInit.Value = null;
                return;
            }
            // Reduces the set id to a base id: "a_b" gives "b", "abc" stays "abc", and three or
            // more parts such as "a_b_c" give the first part "a".
            Func<string, string> getBaseOnFilePath = (string id) =>
            {
                var parts = id.Split('_');
                if (parts.Length == 2)
                {
                    return parts[1];
                }
                else
                {
                    return parts[0];
                }
            };

            markerWebInit.Value = getBaseOnFilePath(list.id);

            // WebViewよりWPFが先に初期化された場合はsubscribeハンドラが呼ばれないので、
            // _pendingMarkerApply=trueにして保留し、プレイヤー再生ポジション設定完了後に適用する
            if (!string.IsNullOrEmpty(markerWpfInit.Value))
                _pendingMarkerApply = true;
        }

        public void setMarkerEnd(markerInfos list)
        {
            // Unlike setMarkerList(markerInfos), the raw id is stored without splitting on the
            // underscore, so it matches markerWpfInit only if that holds the same full string.
            markerWebInit.Value = list?.id;
        }

        public void setMarkerList()
        {
            // The pending flag is cleared first, so a deferred apply is consumed even when no set
            // is parked.
            _pendingMarkerApply = false;
            if (MWVM.tempMarkerList == null) return;

            MWVM.markerList.Clear();

            ValueIn.Value = 0;

            MWVM.tempMarkerList.markers.ForEach((p) =>
            {
                MWVM.markerList.Add(p);
            });

            MWVM.inOut = MWVM.tempMarkerList.inOut;

            // Increments the counter to signal a slider refresh, restarting at 1 if it had gone
            // negative.
            MWVM.updateSlider.Value = MWVM.updateSlider.Value < 0 ? 1 : MWVM.updateSlider.Value + 1;
        }

        internal delegate void MarkerUpdateHandler(ChangeType e, object o);

        internal MarkerUpdateHandler MarkerUpdate = null;

        internal MarkerUpdateHandler InOutUpdate = null;

        /// <summary>
        /// Toggles a marker at a play position. For a marker at inPoint 100 with duration 50,
        /// position 100 deletes it, position 150 collapses it to a point at 100, and position 120
        /// creates a new zero-length orange marker.
        /// </summary>
        public void SetMarkerPosition(ulong position, string desc = "")
        {
            var inOut = MWVM.inOut;
            if (inOut != null && inOut.duration.HasValue && (ulong)View.Maximum != 0)
            {
                // Maps the position onto the player scale when a duration and a non-zero slider
                // maximum exist; a null result keeps the raw position.
                position = LrdMultiRangePreviewSlider.ConvertPlayerScale(inOut.duration, (ulong)View.Maximum, position, position) ?? position;
            }
            List<markerInfo> list = MWVM.markerList.FindAll(p => p.range.inPoint == position);
            // Markers that only end at this position; those that also start here are left to the
            // start match.
            List<markerInfo> listEnd = MWVM.markerList.FindAll(p => p.range.inPoint + p.range.duration == position && p.range.inPoint != position);
            if (list.Count == 0 && listEnd.Count==0)
            {
                Range range = new Range()
                {
                    inPoint = position,
                    duration = 0,
                };
                markerInfo info = new markerInfo()
                {
                    id = Guid.NewGuid().ToString("N"),
                    range = range,
                    comment = desc,
                    color = "Orange",
                    selected = true,
                };
                // The new marker is only announced through the callback; this method does not add
                // it to markerList itself.
                MarkerUpdate?.Invoke(ChangeType.New, info);
            }
            else
            {
                // A start match takes precedence: those markers are deleted and any end matches
                // are ignored for this call.
                if (list.Count != 0)
                {
                    list.ForEach(mk =>
                    {
                        MarkerUpdate?.Invoke(ChangeType.Delete, mk);
                    });
                }
                else if (listEnd.Count!=0)
                {
                    listEnd.ForEach(mk =>
                    {
                        mk.range.duration = 0;
                        mk.selected = true;
                        MarkerUpdate?.Invoke(ChangeType.Update, mk);
                    });
                }
            }
        }

        public void SetFocusMarker(string id)
        {
            FocusMarkerId = id;
        }

        private string PreFocusMarkerInfo = "";
        /// <summary>
        /// Finds the marker covering pos with both ends inclusive, preferring the focused id when
        /// several overlap. It falls back to an empty-id placeholder and raises FocusUpdate only
        /// when the chosen id differs from the last one returned.
        /// </summary>
        public markerInfo GetCurrentMarker(UInt64 pos)
        {
            var mkLst = MWVM.markerList.FindAll(p => p.range.inPoint <= pos && (!(pos > p.range.duration + p.range.inPoint)));
            var mark = mkLst.FirstOrDefault();

            if (mkLst.Count > 1 && FocusMarkerId != null)
            {
                // If no overlapping marker has the focused id, mark becomes null and the
                // placeholder is returned.
                mark = mkLst.FirstOrDefault((p) => p.id == FocusMarkerId);
            }
            // The focus id is one-shot: it applies to this call only.
            FocusMarkerId = null;

            if (mark == null)
            {
                mark = new markerInfo()
                {
                    id = "",
                    range = new Range() { inPoint = 0, duration = 0 },
                    color = "",
                    comment = "",
                    selected = false
                };
            }
            else
                mark.selected = true;


            bool updateFocus = false;
            // PreFocusMarkerInfo starts empty, so returning the placeholder before any real marker
            // raises no FocusUpdate.
            if (PreFocusMarkerInfo != mark.id)
            {
                updateFocus = true;
                PreFocusMarkerInfo = mark.id;
            }

            if (updateFocus)
                MarkerUpdate?.Invoke(ChangeType.FocusUpdate, mark);
            return mark;
        }




    }
}
