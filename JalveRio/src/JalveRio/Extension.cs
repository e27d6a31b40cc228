/*
 * Builds a DateTime from the year, month, day, hour, minute and second of an asset time, and
 * formats it in the general "G" pattern using the resource culture.
 */
using System;
using JalveRio.Properties;

namespace Days.JalveRio
{
	public static class Extension
	{
		public static DateTime CreateDateTime(this ILrdAssetTime time)
		{
			return new DateTime(time.GetYear(), 
				time.GetMonth(),
				time.GetDay(),
				time.GetHour(),
				time.GetMinute(),
				time.GetSecond());
		}

		public static string CreateDateTimeString(this ILrdAssetTime time)
		{
			return CreateDateTime(time).ToString("G", Resources.Culture);
		}
	}
}
