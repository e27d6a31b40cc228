/*
 * Message pairs a fixed request with a settable response. LrdMessageEventArgs adds a callback, so
 * a handler can fill in or return a reply.
 */
using System;
using Days.LrdGlobalDataName;
namespace Days.LrdUtility
{
	public class Message
	{
		public object Request
		{
			get;
			private set;
		}
		public object Response
		{
			get;
			set;
		}
		public Message(object _Request)
		{
			Request = _Request;
		}
	}
    /// <summary>
    /// ユーザー定義のメッセージイベント引数
    /// </summary>
	public class LrdMessageEventArgs : EventArgs
	{
		public Message Message
		{
			get;
			private set;
		}
		public Action<object> Callback
		{
			get;
			private set;
		}
		public LrdMessageEventArgs(Message message, Action<object> callback)
		{
			this.Message = message;
			Callback = callback;
		}
	}
}
