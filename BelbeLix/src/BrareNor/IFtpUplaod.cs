/*
 * Declares setters for files, root folder and parameters, plus an Upload taking a stream, ref
 * flags and a UInt64 callback.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BrareNor
{
	interface IFtpUplaod   
	{
		void SetFileVector(List<string> list);

		void SetRootFolder(string folder);

		void SetParameter(string host, string middle, bool bCheck, UInt64 size);

		string Upload(ref FileStream fs, ref bool bIndiCancel, ref bool bCancel, Action<UInt64> act);

		bool GetSingleFile();

	}
}
