/*
 * Carries storyboard-level settings for display and binding: name, comment, dates, duration,
 * output preset, and the master, BGM and video-track audio settings with fades. As a WPF control
 * it uses its own Dispatcher, and each setter stores the value and queues a PropertyChanged event
 * there. The setters do no validation or equality check, so assigning the same value again still
 * notifies.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace Days.JalveRio
{
	public class StoryboardPropertyData : Control, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The event is raised later on the control's thread, and exceptions thrown by handlers are
		/// not caught inside the queued action.
		/// </summary>
		private void NotifyChanged(string prop)
		{
			if(PropertyChanged != null)
			{
				Dispatcher.BeginInvoke(new Action(()=> { PropertyChanged(this, new PropertyChangedEventArgs(prop)); }));
			}
		}

		private string _StoryboardName;
		public string StoryboardName
		{
			get
			{
				return _StoryboardName;
			}
			set
			{
				_StoryboardName = value;
				NotifyChanged("StoryboardName");
			}
		}

		private string _StoryboardComment;
		public string StoryboardComment
		{
			get
			{
				return _StoryboardComment;
			}
			set
			{
				_StoryboardComment = value;
				NotifyChanged("StoryboardComment");
			}
		}


		/// <summary>
		/// Dates, durations and the preset frame size are kept as preformatted strings, so callers
		/// must do any formatting before they assign them.
		/// </summary>
		private string _StoryboardCreateDate;
		public string StoryboardCreateDate
		{
			get
			{
				return _StoryboardCreateDate;
			}
			set
			{
				_StoryboardCreateDate = value;
				NotifyChanged("StoryboardCreateDate");
			}
		}
		
		private string _StoryboardDuration;
		public string StoryboardDuration
		{
			get
			{
				return _StoryboardDuration;
			}
			set
			{
				_StoryboardDuration = value;
				NotifyChanged("StoryboardDuration");
			}
		}

		/// <summary>
		/// The preset name and its frame size are separate strings, and this class does not keep
		/// them in step.
		/// </summary>
		private string _StoryboardPreset;
		public string StoryboardPreset
		{
			get
			{
				return _StoryboardPreset;
			}

			set
			{
				_StoryboardPreset = value;
				NotifyChanged("StoryboardPreset");
			}
		}

		private string _StoryboardPresetFrameSize;
		public string StoryboardPresetFrameSize
		{
			get
			{
				return _StoryboardPresetFrameSize;
			}

			set
			{
				_StoryboardPresetFrameSize = value;
				NotifyChanged("StoryboardPresetFrameSize");
			}
		}

		private string _StoryboardModifiedDate;
		public string StoryboardModifiedDate
		{
			get
			{
				return _StoryboardModifiedDate;
			}

			set
			{
				_StoryboardModifiedDate = value;
				NotifyChanged("StoryboardModifiedDate");
			}
		}

		/// <summary>
		/// Master volume is a long, while the BGM and video-track volumes are floats; no range is
		/// enforced on any of them.
		/// </summary>
		private long _StoryboardMasterVolume;
		public long StoryboardMasterVolume
		{
			get
			{
				return _StoryboardMasterVolume;
			}

			set
			{
				_StoryboardMasterVolume = value;
				NotifyChanged("StoryboardMasterVolume");
			}
		}


		/// <summary>
		/// This value is stored and notified like the other settings, but nothing in this class
		/// reads it.
		/// </summary>
		private bool _EnableFromNumberOfClip;
		public bool EnableFromNumberOfClip
		{
			get
			{
				return _EnableFromNumberOfClip;
			}

			set
			{
				_EnableFromNumberOfClip = value;
				NotifyChanged("EnableFromNumberOfClip");
			}
		}

		/// <summary>
		/// Mute flags are separate from the volume values, so muting leaves the stored level
		/// unchanged.
		/// </summary>
		private bool _StoryboardMasterVolumeMute;
		public bool StoryboardMasterVolumeMute 
		{
			get
			{
				return _StoryboardMasterVolumeMute;
			}

			set
			{
				_StoryboardMasterVolumeMute = value;
				NotifyChanged("StoryboardMasterVolumeMute");
			}
		}

		private float _StoryboardBGMVolume;
		public float StoryboardBGMVolume
		{
			get
			{
				return _StoryboardBGMVolume;
			}

			set
			{
				_StoryboardBGMVolume = value;
				NotifyChanged("StoryboardBGMVolume");
			}
		}

		private bool _StoryboardBGMVolumeMute;
		public bool StoryboardBGMVolumeMute
		{
			get
			{
				return _StoryboardBGMVolumeMute;
			}

			set
			{
				_StoryboardBGMVolumeMute = value;
				NotifyChanged("StoryboardBGMVolumeMute");
			}
		}

		/// <summary>
		/// BGM offset and interval are floats with no unit or range applied here.
		/// </summary>
		private float _StoryboardBGMOffset;
		public float StoryboardBGMOffset
		{
			get
			{
				return _StoryboardBGMOffset;
			}

			set
			{
				_StoryboardBGMOffset = value;
				NotifyChanged("StoryboardBGMOffset");
			}
		}

		private float _StoryboardBGMInterval;
		public float StoryboardBGMInterval
		{
			get
			{
				return _StoryboardBGMInterval;
			}

			set
			{
				_StoryboardBGMInterval = value;
				NotifyChanged("StoryboardBGMInterval");
			}
		}

		/// <summary>
		/// The repeat flag is only stored and notified here.
		/// </summary>
		private bool _StoryboardBGMRepeat;
		public bool StoryboardBGMRepeat
		{
			get
			{
				return _StoryboardBGMRepeat;
			}

			set
			{
				_StoryboardBGMRepeat = value;
				NotifyChanged("StoryboardBGMRepeat");
			}
		}

		/// <summary>
		/// Unlike the numeric BGM settings, the BGM duration is a display string.
		/// </summary>
		private string _StoryboardBGMDuration;
		public string StoryboardBGMDuration
		{
			get
			{
				return _StoryboardBGMDuration;
			}

			set
			{
				_StoryboardBGMDuration = value;
				NotifyChanged("StoryboardBGMDuration");
			}
		}

		private float _StoryboardVideoTrackVolume;
		public float StoryboardVideoTrackVolume
		{
			get
			{
				return _StoryboardVideoTrackVolume;
			}

			set
			{
				_StoryboardVideoTrackVolume = value;
				NotifyChanged("StoryboardVideoTrackVolume");
			}
		}


		private bool _StoryboardVideoTrackVolumeMute;
		public bool StoryboardVideoTrackVolumeMute
		{
			get
			{
				return _StoryboardVideoTrackVolumeMute;
			}

			set
			{
				_StoryboardVideoTrackVolumeMute = value;
				NotifyChanged("StoryboardVideoTrackVolumeMute");
			}
		}

		/// <summary>
		/// Fade-in and fade-out lengths are floats accepted as given, including negative values.
		/// </summary>
		private float _StoryboardFadeIn;
		public float StoryboardFadeIn
		{
			get
			{
				return _StoryboardFadeIn;
			}

			set
			{
				_StoryboardFadeIn = value;
				NotifyChanged("StoryboardFadeIn");
			}
		}

		private float _StoryboardFadeOut;
		public float StoryboardFadeOut
		{
			get
			{
				return _StoryboardFadeOut;
			}

			set
			{
				_StoryboardFadeOut = value;
				NotifyChanged("StoryboardFadeOut");
			}
		}
	}
}
