/*
 * Reacts to media player events for the background music list. It starts playback as soon as an
 * open succeeds and, on pause, clears the playing flag on the BGM list.
 */
using System.Linq;

namespace Days.JalveRio
{
	public class playListener : ILrdMediaPlayerEventListener
	{
		private ILrdMediaPlayer p;
		private LrdPropertiesMain main;

		public playListener(ILrdMediaPlayer _p, LrdPropertiesMain _main)
		{
			p = _p;
			main = _main;
		}

		/// <summary>
		/// A negative result code means the open failed, so nothing is played.
		/// </summary>
		public override void OnOpen(int hr)
		{
			if(hr >= 0)
			{
				p.Play();
			}
		}

		public override void OnPlay()
		{
		}

		public override void OnShuttle(float rate)
		{
		}

		/// <summary>
		/// Only the first entry marked as playing is cleared, and any exception while reading the
		/// list is swallowed.
		/// </summary>
		public override void OnPause()
		{
			try
			{
				if(main.BGMListData.Count > 0)
				{
					StoryboardBGMClipData backup = main.BGMListData.FirstOrDefault((StoryboardBGMClipData p) => p.IsPlaying);
					if(backup != null)
					{
						backup.IsPlaying = false;
					}
				}
			}
			catch
			{
			}
		}

		public override void OnStop()
		{
		}

		public override void OnChangeCurrentFrame(int internal_pos)
		{
		}

		public override void OnChangeAudioVolume()
		{
		}

		public override void OnChangeAudioMonitoringCh()
		{
		}

		public override void OnChangeVideoQuality()
		{
		}

		public override void OnError(int hr)
		{
		}

		public override void OnChangeSegment()
		{
		}
	}
}
