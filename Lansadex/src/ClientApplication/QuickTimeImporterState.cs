/*
 * Exposes a bindable flag filled asynchronously from DaysCore.CanUseQuickTimeImporter, and saves
 * the user's importer choice to user settings.
 */
using System;
using System.Threading.Tasks;

namespace Days.ClientApplication
{
	public class QuickTimeImporterState : Days.LrdUtility.ViewModelsBase
	{
		Days.LrdGlobalDataName.LrdGlobalData GD = Days.LrdGlobalDataName.LrdGlobalData.GetInstance();

		/// <summary>
		/// Stays false until the background check finishes.
		/// </summary>
		public Reactive.Bindings.ReactiveProperty<bool> IsQuickTimeImporter {get;private set;}= new Reactive.Bindings.ReactiveProperty<bool>(false);
			
		public QuickTimeImporterState()
		{
			try
			{
				// The continuation is scheduled on the constructor's synchronization context, so
				// the bound property changes there.
				GD.TaskStart(Task.Factory.StartNew(() => DaysCore.CanUseQuickTimeImporter()), "").ContinueWith(            // continuation method
								(p) =>
								{
									IsQuickTimeImporter.Value = p.Result.Item2;
								},
								TaskScheduler.FromCurrentSynchronizationContext()
										   );
			}catch(Exception e){}
		}

		public void SetQuickTimeImporter(bool bUse)
		{
			using (ILrdUserSetting US = DaysCore.GetUserSetting())
			{
				// With no settings object, the choice is silently not saved.
				if (US != null)
				{
					US.SetUseQuickTimeImporter(bUse);
				}
			}
		}
	}
}
