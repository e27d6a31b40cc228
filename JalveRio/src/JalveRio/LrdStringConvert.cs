/*
 * Translates between localized metadata labels from the resources, a fixed set of metadata ID
 * strings, and a metadata enum, returning an empty string for anything it does not map.
 */
using JalveRio.Properties;

namespace Days.JalveRio
{
	public class LrdStringConvert
	{
		/// <summary>
		/// Maps a label to its ID string; "GPX" passes through unchanged, and any other unmatched
		/// name, such as "Foo", becomes empty.
		/// </summary>
		public static string GetMetaDataIDString(string name)
		{
			// string return by resource
			if (name == Resources.RES_strModel)
				name = "CtsMetaDataId_324";
			else if (name == Resources.RES_strMaker)
				name = "CtsMetaDataId_323";
			else if (name == Resources.RES_v02_strArtist)
				name = "CtsMetaDataId_308";
			else if (name != "GPX")
				name = "";
			return name;
		}

		/// <summary>
		/// Reverses the label-to-ID mapping, except that "GPX" becomes empty here.
		/// </summary>
		public static string GetMetaDataIDToString(string name)
		{
			if (name == "CtsMetaDataId_324")
				name = Resources.RES_strModel;
			else if (name == "CtsMetaDataId_323")
				name = Resources.RES_strMaker;
			else if (name == "CtsMetaDataId_308")
				name = Resources.RES_v02_strArtist;
			else
				name = "";
			return name;
		}

		public static string GetMetaDataIDString(CtsMetaDataId id)
		{
			string result = string.Empty;
			switch (id)
			{
				case CtsMetaDataId.CtsMetaDataId_DeviceMakerName:		result = "CtsMetaDataId_323";
					break;
				case CtsMetaDataId.CtsMetaDataId_DeviceModelName:		result = "CtsMetaDataId_324";
					break;
				case CtsMetaDataId.CtsMetaDataId_Creator:	result = "CtsMetaDataId_308";
					break;
			}
			return result;
		}
	}
}
