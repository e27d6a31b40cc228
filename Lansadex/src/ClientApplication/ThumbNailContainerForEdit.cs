/*
 * Supplies one thumbnail item for a trim slider, fetched in the background and optionally animated
 * into view. The constructor queues a fetch of frame nFrame on a shared one-at-a-time scheduler.
 * The worker asks the provider for the bitmap, falls back to a frozen default, and publishes it
 * through the thumbnail property, which raises change notifications on the dispatcher. A
 * continuation on the creating thread grows the item's Image width from 0 to 96. CloseAnimiation
 * shrinks it back, and Cancel stops work that has not yet published.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Days.Tools;
using Days.LrdUtility;
using Days.LrdGlobalDataName;
using System.Diagnostics;
using System.IO;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Converters;


namespace Days.ClientApplication
{
    public class ThumbNailContainerForEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Fallback frame for when the provider returns nothing. It is frozen when created so the
        /// worker and the UI thread can both use it.
        /// </summary>
        internal static BitmapFrame defstill = FreezeStill(BitmapFrame.Create(new System.Uri("pack://application:,,,/LrdGlobalData;component/img/73.png")));

        private static BitmapFrame FreezeStill(BitmapFrame still)
        {
            still.Freeze();
            return still;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyChanged(string prop)
        {
            // Notifications are posted asynchronously to the UI dispatcher because the setter is
            // also called from the worker thread.
            Application.Current.Dispatcher.BeginInvoke(
            new Action(() => { if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(prop)); })
            );
        }

        private Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

        public static ILrdMediaApplicationSettings settings = null;
        private ThumbnailTrimSlider parent;
        private ulong clipID;
        private ItemsControl TSlider;
        private uint nFrame;
        /// <summary>
        /// Set by the worker just before publishing, so the getter stops substituting the parent's
        /// FirstBitmap once a real frame exists.
        /// </summary>
        private bool bCreate = false;
        private bool bCancel = false;
        private shared_ref<ILrdPixProvider> provider;

        public ThumbNailContainerForEdit(ulong id,uint num, shared_ref<ILrdPixProvider> prov, ThumbnailTrimSlider slider,ItemsControl icontrol,BitmapSource thum = null ,bool Animation = false)
        {

            provider = prov;
            nFrame = num;
            parent = slider;
            bAnimation = Animation;

            GetPix();

            TSlider = icontrol;
            clipID = id;
            _thumbnail = thum;
        }

        public void Cancel()
        {
            bCancel = true;
        }

        private BitmapSource _thumbnail;
        public BitmapSource thumbnail
        {
            get
            {
                // Until the worker publishes, a non-animated container lazily adopts the slider's
                // shared FirstBitmap instead of showing nothing.
                if (parent.FirstBitmap != null && _thumbnail == null && !bAnimation && !bCreate)
                {
                    this._thumbnail = parent.FirstBitmap;
                }
                return _thumbnail;
            }

            set
            {
                _thumbnail = value;
                NotifyChanged("thumbnail");
            }
        }

        private bool bAnimation;
        private Task tsk;
        /// <summary>
        /// A single scheduler built with concurrency level 1 is shared by all containers, so each
        /// fetch waits behind the others already queued.
        /// </summary>
        private static LimitedConcurrencyLevelTaskScheduler thumbsche = new LimitedConcurrencyLevelTaskScheduler(1);
        internal static TaskFactory thumbschefactory = new TaskFactory(thumbsche);
        private void GetPix()
        {
            // The task gets its own shared_copy of the provider as its argument and disposes it in
            // finally, whether the fetch succeeds, fails or is cancelled.
            tsk = thumbschefactory.StartNew(new Action<object>((arg) =>
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();
                shared_ref<ILrdPixProvider> p = arg as shared_ref<ILrdPixProvider>;
                try
                {
                    if (bCancel)
                    {
                        return;
                    }
                    // A released provider (ref_count 0) means there is nothing to ask, so the
                    // fetch is skipped.
                    if (p == null ||p.ref_count== 0)
                    {
                        return;
                    }

                    BitmapSource frame = p.invoke("GetPix", new object[] { nFrame }) as System.Windows.Media.Imaging.BitmapSource;
                    // A null result becomes the frozen default, which is also stored as the
                    // slider's FirstBitmap. Real frames are frozen so the UI thread can use a
                    // bitmap created on the worker.
                    if (frame == null && !bCancel)
                    {
                        if (!defstill.IsFrozen)
                            defstill.Freeze();
                        frame = defstill;
                        parent.FirstBitmap = defstill;
                    }
                    else if (frame != null)
                        frame.Freeze();

                    if (bCancel)
                    {
                        return;
                    }

                    // bCancel is checked again after the provider call, so a container cancelled
                    // mid-fetch never publishes.
                    bCreate = true;
                    thumbnail = frame;


                    // Animated items hold the worker for at most two 10 ms sleeps, stopping once
                    // 20 ms have elapsed since the fetch began.
                    if (bAnimation)
                    {
                        int count = 0;
                        while (sw.ElapsedMilliseconds < 20)
                        {
                            Thread.Sleep(10);
                            if (count >= 1)
                                break;
                            count++;
                        }
                    }
                }
                catch
                {
                    // Exceptions are swallowed here, so the continuation below still runs after a
                    // failed fetch.
                    sw.Stop();
                }
                finally
                {
                    if (p != null)
                        p.Dispose();
                }
            }), provider.shared_copy()).ContinueWith(new Action<Task>((Task p) =>
                {
                    try
                    {
                        // The continuation runs on the synchronization context captured when
                        // GetPix was called, so construction must happen on a thread that has one.
                        // It runs whatever the fetch outcome and checks bCancel itself.
                        if (bAnimation && !bCancel)
                        {
                            DependencyObject ci = TSlider.ItemContainerGenerator.ContainerFromItem(this);
                            Storyboard sb = new Storyboard();
                            DoubleAnimation da = new DoubleAnimation(){
                                To = 96,
                                From= 0,
				                Duration = new TimeSpan(0,0,0,0,200)
			                };
			                Storyboard.SetTargetProperty(da, new PropertyPath("Width"));
                            Image img = Days.Tools.VirtualTreeTools.FindVisualChild<Image>(ci as ContentPresenter);
                            if (img == null)
                                return;
                            // Height is fixed at 54 while the width animates from 0 to 96 over 200
                            // ms.
                            img.Height = 54;
                            Storyboard.SetTarget(da, img);
                            sb.Children.Add(da);
                            sb.Begin();
                        }
                    }
                    catch
                    {
                    }

                }),CancellationToken.None,TaskContinuationOptions.None,TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Reverse of the opening animation: width goes from 96 to 0 in 200 ms. With bLast,
        /// completion also resets the slider's zoom mode.
        /// </summary>
        public void CloseAnimiation(bool bLast=false)
        {
            try
            {
                DependencyObject ci = TSlider.ItemContainerGenerator.ContainerFromItem(this);
                Storyboard sb = new Storyboard();
                DoubleAnimation da = new DoubleAnimation(){
                                To = 0,
                                From = 96,
						        Duration = new TimeSpan(0,0,0,0,200)
					        };
			    Storyboard.SetTargetProperty(da, new PropertyPath("Width"));
                Image img = Days.Tools.VirtualTreeTools.FindVisualChild<Image>(ci as ContentPresenter);
                 if (img == null)
                    return;                Storyboard.SetTarget(da, img);
                sb.Children.Add(da);
                if (bLast)
                    sb.Completed += last_Complated;
                sb.Begin();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Switches the slider back to ZoomEnum.Non once the final closing animation completes.
        /// </summary>
        void last_Complated(object sender, EventArgs e)
        {
            parent.ZoomModeSlider(ThumbnailTrimSlider.ZoomEnum.Non,false);
        }
    }

    /// <summary>
    /// Observable collection of thumbnail containers.
    /// </summary>
    public class TrimSliderList : ObservableCollection<ThumbNailContainerForEdit>
    {
        public TrimSliderList()
        {
        }
    }
}
