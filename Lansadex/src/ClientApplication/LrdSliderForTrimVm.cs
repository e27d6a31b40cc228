/*
 * A view model for a trim slider that holds two properties and raises PropertyChanged whenever
 * either one is set. Setting IsPosVisible also queues work on the application dispatcher. That
 * work waits 100 ms and then sends the HitParameterBtn message through NotificationMessage,
 * carrying the new visibility value.
 */
using System;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Days.LrdConstant;
using Days.LrdUtility;

namespace Days.ClientApplication
{
    /// <summary>
    /// LrdSlider for Trim 専用のVMクラス
    /// </summary>
    public class LrdSliderForTrimVm : INotifyPropertyChanged
    {
        private bool _IsPosVisible = true;
        public bool IsPosVisible
        {
            get
            {
                return _IsPosVisible;
            }
            set
            {
                _IsPosVisible = value;
                NotifyChanged("IsPosVisible");

                // _IsPosVisible is passed as the argument, so it is read at the moment of setting;
                // a later set during the 100 ms wait does not change what this queued message
                // carries.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<bool>(async (bool isb) => {
                    await Task.Delay(100);
                    NotificationMessage.Instance.Send(NotifyMessageEnum.HitParameterBtn.ToString(), isb);
                }), _IsPosVisible);
            }
        }

        /// <summary>
        /// Starts at -1 until something assigns it; this class only stores the value and notifies,
        /// it never reads it itself.
        /// </summary>
        private int _dragStartCurrentPosition = -1;

        public int dragStartCurrentPosition
        {
            get
            {
                return _dragStartCurrentPosition;
            }
            set
            {
                _dragStartCurrentPosition = value;
                NotifyChanged("dragStartCurrentPosition");
            }
        }
        #region"INotifyPropertyChanged"
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        /// <summary>
        /// 変数変更通知
        /// </summary>
        /// <param name="prop">プロパティ名</param>
        private void NotifyChanged(string prop)
        {
            // With no subscribers the event is null, so the change is silently dropped.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
    }
}
