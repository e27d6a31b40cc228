/*
 * Holds one background music entry of a storyboard list, with its name, duration, tags, clip id
 * and offline and playing flags, and notifies bindings through a dispatcher passed in at
 * construction.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;

namespace Days.JalveRio
{
	public class StoryboardBGMClipData : INotifyPropertyChanged
	{
		Dispatcher dispatcher;
		public StoryboardBGMClipData(Dispatcher dispat)
		{
			dispatcher = dispat;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Notifications are dropped when there are no subscribers or no dispatcher was given;
		/// otherwise they are queued asynchronously, and handler exceptions are swallowed.
		/// </summary>
		private void NotifyChanged(string prop)
		{
			if (PropertyChanged != null && dispatcher != null)
			{
				dispatcher.BeginInvoke(new Action<string>((s) =>
				{
					try
					{
						PropertyChanged(this,
							new PropertyChangedEventArgs(s));
					}
					catch { }
				}), prop);
			}
		}

		private string _BGMName;
		public string BGMName
		{
			get
			{
				return _BGMName;
			}
			set
			{
				_BGMName = value;
				NotifyChanged("BGMName");
			}
		}

		private string _BGMDuration;
		public string BGMDuration
		{
			get
			{
				return _BGMDuration;
			}
			set
			{
				_BGMDuration = value;
				NotifyChanged("BGMDuration");
			}
		}

		private string _BGMTags;
		public string BGMTags
		{
			get
			{
				return _BGMTags;
			}
			set
			{
				_BGMTags = value;
				NotifyChanged("BGMTags");
			}
		}

		private ulong _ClipId;
		public ulong ClipId
		{
			get
			{
				return _ClipId;
			}
			// ClipId is set without any notification, so bound views do not refresh when it
			// changes.
			set
			{
				_ClipId = value;
			}
		}

		private bool _BGMOffline;
		public bool BGMOffline
		{
			get
			{
				return _BGMOffline;
			}
			set
			{
				_BGMOffline = value;
				NotifyChanged("BGMOffline");
			}
		}

		private bool _IsPlaying;
		public bool IsPlaying
		{
			get
			{
				return _IsPlaying;
			}
			// playListener clears this flag on the playing entry when the player pauses.
			set
			{
				_IsPlaying = value;
				NotifyChanged("IsPlaying");
			}
		}
	}
}
