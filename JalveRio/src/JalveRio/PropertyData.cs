/*
 * Holds the values shown in a file properties panel, such as names, camera maker and model, sizes,
 * times and stream details, as a WPF control whose setters raise PropertyChanged for bindings.
 * Every notifying setter goes through NotifyChanged, which queues the event on the control's
 * dispatcher, so listeners are told later on that thread. Two flags are exposed as Visibility
 * values rather than bools, and ClearItem resets the panel to an empty state with a placeholder
 * image.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using JalveRio.Properties;

namespace Days.JalveRio
{
	public class PropertyData : Control, INotifyPropertyChanged
	{
		private GeometryDrawing _Img;
		private string _ClipName;
		private string _FileName;
		private bool _IsNoSupport;
		private string _Model;
		private string _Maker;
		private string _Artist;
		private string _FileSize;
		private string _FrameSize;
		private string _TakenTime;
		private string _ModTime;
		private string _AssetCount;
		private string _Type;
		private string _FrameRate;
		private string _FieldOrder;
		private string _Duration;
		private int _MyFavoriteCount;
		private string _FileType;
		private bool _bSystem = false;
		private string _TotalSize;
		private bool _bSequence = false;
		private string _comboSeqText;
		
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Queues the event with BeginInvoke instead of raising it inline, so a setter returns
		/// before listeners run; subscribers are checked when the event is queued, and any
		/// exception a handler throws is caught and discarded.
		/// </summary>
		private void NotifyChanged(string prop)
		{
			if (PropertyChanged != null)
			{
				Dispatcher.BeginInvoke(new Action<string>((s) =>
				{
					try
					{
						PropertyChanged(this,
							new PropertyChangedEventArgs(s));
					}
					catch{ }
				}), prop);
			}			
		}

		public GeometryDrawing Img
		{
			get { return _Img; }
			set
			{
				_Img = value;
				NotifyChanged("Img"); 
			}
		}

		public string ClipName 
		{ 
			get 
			{ 
				return _ClipName; 
			} 
			set 
			{ 
				_ClipName = value;
				NotifyChanged("ClipName");
			} 
		}

		public string FileName
		{
			get
			{
				return _FileName;
			}
			set
			{
				_FileName = value;
				NotifyChanged("FileName");
			}
		}

		public bool IsNoSupport
		{
			get
			{
				return _IsNoSupport;
			}
			set
			{
				_IsNoSupport = value;
				NotifyChanged("IsNoSupport");
			}
		}

		public string Model
		{
			get
			{
				return _Model;
			}
			set
			{
				_Model = value;
				NotifyChanged("Model");
			}
		}

		public string Maker
		{
			get
			{
				return _Maker;
			}

			set
			{
				_Maker = value;
				NotifyChanged("Maker");
			}
		}

		public string Artist
		{
			get
			{
				return _Artist;
			}

			set
			{
				_Artist = value;
				NotifyChanged("Artist");
			}
		}

		public string FileSize
		{
			get
			{
				return _FileSize;
			}
			set
			{
				_FileSize = value;
				NotifyChanged("FileSize");
			}
		}

		public string FrameSize
		{
			get
			{
				return _FrameSize;
			}
			set
			{
				_FrameSize = value;
				NotifyChanged("FrameSize");
			}
		}

		public string TakenTime
		{
			get
			{
				return _TakenTime;
			}
			set
			{
				_TakenTime = value;
				NotifyChanged("TakenTime");
			}
		}

		private bool _bOriginalShootDate = true;
		public bool IsOriginalTakenTime
		{
			get
			{
				return _bOriginalShootDate;
			}

			set
			{
				_bOriginalShootDate = value;
				NotifyChanged("IsOriginalTakenTime");
			}
		}

		public string ModTime
		{
			get
			{
				return _ModTime;
			}
			set
			{
				_ModTime = value;
				NotifyChanged("ModTime");
			}
		}

		public string AssetCount
		{
			get
			{
				return _AssetCount;
			}
			set
			{
				_AssetCount = value;
				NotifyChanged("AssetCount");
			}
		}

		public string Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
				NotifyChanged("Type");
			}
		}

		public string FrameRate
		{
			get
			{
				return _FrameRate;
			}
			set
			{
				_FrameRate = value;
				NotifyChanged("FrameRate");
			}
		}

		public string FieldOrder
		{
			get
			{
				return _FieldOrder;
			}
			set
			{
				_FieldOrder = value;
				NotifyChanged("FieldOrder");
			}
		}

		public string Duration
		{
			get
			{
				return _Duration;
			}
			set
			{
				_Duration = value;
				NotifyChanged("Duration");
			}
		}

		public int MyFavoriteCount
		{
			get
			{
				return _MyFavoriteCount;
			}

			set
			{
				_MyFavoriteCount = value;
				NotifyChanged("MyFavoriteCount");
			}
		}

		public string FileType
		{
			get
			{
				return _FileType;
			}
			set
			{
				_FileType = value;
				NotifyChanged("FileType");
			}
		}


		/// <summary>
		/// Exposes the inverse of _bSystem, where true means Collapsed; setting Visible or Hidden
		/// stores false, so Hidden reads back as Visible.
		/// </summary>
		public Visibility bSystem
		{
			get
			{
				if (_bSystem)
				{
					return Visibility.Collapsed;
				}
				return Visibility.Visible;
			}
			set
			{
				_bSystem = (value == Visibility.Collapsed);
				NotifyChanged("bSystem");
			}

		}

		public string TotalSize
		{
			get
			{
				return _TotalSize;
			}
			set
			{
				_TotalSize = value;
				NotifyChanged("TotalSize");
			}
		}
		/// <summary>
		/// Unlike bSystem, true here means Visible; any value other than Collapsed, including
		/// Hidden, stores true and reads back as Visible.
		/// </summary>
		public Visibility bSequence
		{
			get
			{
				if (_bSequence)
				{
					return Visibility.Visible;
				}
				return Visibility.Collapsed;
			}
			set
			{
				_bSequence = value != Visibility.Collapsed;
				NotifyChanged("bSequence");
			}
		}
		/// <summary>
		/// Null or empty assignments are ignored, so the previous text stays and no notification
		/// fires; once set, the text cannot be cleared through this setter.
		/// </summary>
		public string comboSeqText
		{
			get
			{
				return _comboSeqText;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
					return;
				_comboSeqText = value;
				NotifyChanged("comboSeqText");
			}
		}
		/// <summary>
		/// Resets the panel for a new selection; the image falls back to the "PhotoImage" resource,
		/// or to null if that resource cannot be found.
		/// </summary>
		public void ClearItem()
		{
			Img = TryFindResource("PhotoImage") as GeometryDrawing;
			ClipName = string.Empty;
			FileName = string.Empty;
			IsNoSupport = false;
			Model = string.Empty;
			FileSize = string.Empty;
			FrameSize = string.Empty;
			TakenTime = string.Empty;
			ModTime = string.Empty;
			AssetCount = string.Empty;
			Type = string.Empty;
			FrameRate = string.Empty;
			FieldOrder = string.Empty;
			Duration = string.Empty;
			videostream = string.Empty;
			audiostream = string.Empty;
			MyFavoriteCount = 0;
			Artist = string.Empty;
			Maker = string.Empty;
			// These two flags are written directly to their fields, so no bSystem or bSequence
			// notification is raised, while the other values notify through their setters;
			// comboSeqText keeps its current value.
			_bSystem = false;
			// Restores the class default of true.
			IsOriginalTakenTime = true;
			_bSequence = false;
			TotalSize = string.Empty;
			FileType = string.Empty;
		}

		/// <summary>
		/// These are plain public fields, so assigning them raises no change notification, unlike
		/// the properties above.
		/// </summary>
		public string videostream;
		public string audiostream;
	}
}
