/*
 * Static entry point for balloons: finds the LrdNotifyIcon stored in the global data and passes it
 * the message and payload, doing nothing when none is stored.
 */
using System.Windows;
using Days.LrdGlobalDataName;
using Days.LrdConstant;

namespace Days.ClientApplication
{
	public class ShowBallon
	{
		/// <summary>
		/// 通知バルーンを表示
		/// </summary>
		/// <param name="message">メッセージ：LrdBallonMessageを参照</param>
		/// <param name="obj">表示に使うオブジェクト</param>
		public static void show( LrdBallonMessage message, object obj = null )
		{
			LrdGlobalData GD = LrdGlobalData.GetInstance();
			LrdNotifyIcon itray = GD[ LrdGlobalConst.CF_I_STRING_NOTIFYICON ] as LrdNotifyIcon;
			if ( itray == null ) return;

			itray.ShowBallon( message, obj );
		}
	}
}
