/*
 * Tracks the import destination disk's capacity and the byte sizes of selected and bulk-import
 * items. Each value is exposed as display text and as a fraction of total disk bytes, and setters
 * notify bindings. ChangeDrive, run by the constructor, reads disk totals and recomputes every
 * ratio against TotalSizeInt. CalcSelectedItemAdd and GetTotalAssetSize change the selected size,
 * and the Clear methods reset it to zero.
 */
using Days.LrdGlobalDataName.Properties;
using Days.LrdGlobalDataName;
using Days.LrdImageItem;
using System;
using System.ComponentModel;
using System.Text;

namespace Days.LrdUtility
{
	public class ImportInfo :INotifyPropertyChanged
	{
		string _TotalSize;
		string _UsedSize;
		Double _UsedSizeRate;
		string _SelectedItemSize;
		Double _SelectedItemSizeRate;
		string _BulkItemSize;
		Double _BulkItemSizeRate;

		 public ulong GetTotalSize()
		{
			return TotalSizeInt;
		}
		ulong TotalSizeInt = 0;
		PhotoList PL = null;
		ulong SelectedItemSizeInt = 0;
		public ImportInfo()
		{
			ChangeDrive();
		}

		public void ChangeDrive()
		{
			// The bulk share is turned back into bytes with the old total before the total
			// changes, then re-divided by the new one. 10% of a 500 GB drive becomes 5% of a 1000
			// GB drive.
			double BulkItemTemp = BulkItemSizeRate * TotalSizeInt;
			ulong totalBytes;
			ulong freeBytes;
			LrdFileOperation.GetDiskUsed(out totalBytes, out freeBytes);
			UsedSizeInt = totalBytes - freeBytes;

			System.Text.StringBuilder logicalDriveSizeString = new System.Text.StringBuilder(64);
			LrdNative.StrFormatByteSizeEx(totalBytes, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, logicalDriveSizeString, (uint)logicalDriveSizeString.Capacity);
			TotalSize = logicalDriveSizeString.ToString();

			// UsedSize text shows the free byte count; the buffer is reused.
			LrdNative.StrFormatByteSizeEx(freeBytes, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, logicalDriveSizeString, (uint)logicalDriveSizeString.Capacity);
			UsedSize = logicalDriveSizeString.ToString();

			TotalSizeInt = totalBytes;
			UsedSizeRate = (Double)(totalBytes - freeBytes) / (Double)totalBytes;
			BulkItemSizeRate = BulkItemTemp / TotalSizeInt;
			SelectedItemSizeRate = (double)SelectedItemSizeInt / (Double)TotalSizeInt;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyChanged(string prop)
		{
			var h = PropertyChanged;
			if (h != null)
				h(this, new PropertyChangedEventArgs(prop));
		}

		public ulong GetSelectedItemSize()
		{
			return SelectedItemSizeInt;
		}
		/// <summary>
		/// 容量TXTをクリア
		/// </summary>
		public void ClearSelectedItemSize()
		{
			SelectedItemSizeInt   = 0;
			SelectedItemSize = "0 " + Days.LrdGlobalDataName.Properties.Resource.RES_strB;
			SelectedItemSizeRate = 0.0;
		}

		/// <summary>
		/// 一括取込容量TXTをクリア
		/// </summary>
		public void ClearBulkImportSize()
		{
			BulkItemSizeInt   = 0;
			BulkItemSize = "0 " +Days.LrdGlobalDataName.Properties.Resource.RES_strB;
			BulkItemSizeRate = 0.0;
		}

		public void SetList(ref PhotoList pl)
		{
			PL = pl;
		}

		/// <summary>
		/// Also sets BulkItemSizeRate to size over the disk total, but leaves BulkItemSize as it
		/// is.
		/// </summary>
		public string GetSizeString(double size)
		{
			BulkItemSizeRate = size / TotalSizeInt;
			System.Text.StringBuilder logicalDriveSizeString = new System.Text.StringBuilder(64);
			LrdNative.StrFormatByteSizeEx((ulong)size, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, logicalDriveSizeString, (uint)logicalDriveSizeString.Capacity);
			return logicalDriveSizeString.ToString();
		}
		public ulong BulkItemSizeInt = 0;

		// スレッドをロックするために使用するオブジェクトを宣言
		private object lockojb = new object();
		/// <summary>
		/// A positive size adds and a negative one subtracts its magnitude, clamped at zero.
		/// Negating itemSize + 1 avoids overflow on long.MinValue. With 100 selected, -30 leaves 70
		/// and -150 leaves 0. Only this method takes the lock.
		/// </summary>
		public void CalcSelectedItemAdd(long itemSize)
		{
			lock (lockojb)
			{
				if (itemSize >= 0)
					SelectedItemSizeInt += (ulong)itemSize;
				else if ((ulong)(-(itemSize + 1)) < SelectedItemSizeInt)
					SelectedItemSizeInt -= (ulong)(-(itemSize + 1)) + 1;
				else
					SelectedItemSizeInt = 0;
				if (SelectedItemSizeInt != 0)
				{
					StringBuilder logicalDriveSizeString = new StringBuilder(64);
					LrdNative.StrFormatByteSizeEx(SelectedItemSizeInt, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, logicalDriveSizeString, (uint)logicalDriveSizeString.Capacity);
					SelectedItemSize = logicalDriveSizeString.ToString();
				}
				else
					SelectedItemSize = "0 " + Days.LrdGlobalDataName.Properties.Resource.RES_strB;
				SelectedItemSizeRate = (double)SelectedItemSizeInt / (double)TotalSizeInt;
			}
		}

		/// <summary>
		/// A null db returns false with no change. It returns true only when the total is nonzero
		/// and fits beside used space: total 1000, used 900 and selected 150 give false.
		/// </summary>
		public bool GetTotalAssetSize(ILrdContentDB db, ILrdAssetIDVector vec)
		{
			if (db == null)
				return false;
			SelectedItemSizeInt = db.GetTotalSize(vec);
			if (SelectedItemSizeInt != 0)
			{
				StringBuilder logicalDriveSizeString = new StringBuilder(64);
				LrdNative.StrFormatByteSizeEx(SelectedItemSizeInt, SFBS_FLAGS.TRUNCATE_UNDISPLAYED_DECIMAL_DIGITS, logicalDriveSizeString, (uint)logicalDriveSizeString.Capacity);
				SelectedItemSize = logicalDriveSizeString.ToString();
			}
			else
				SelectedItemSize = "0 " + Days.LrdGlobalDataName.Properties.Resource.RES_strB;
			SelectedItemSizeRate = (double)SelectedItemSizeInt / (double)TotalSizeInt;
			if (SelectedItemSizeInt == 0)
				return false;
			else if (SelectedItemSizeInt + UsedSizeInt > TotalSizeInt)
				return false;
			return true;
		}

		/// <summary>
		/// 取込先のディスクサイズを返します。
		/// </summary>
		ulong UsedSizeInt = 0;
		public ulong GetUsedSize()
		{
			return UsedSizeInt;
		}

		/// <summary>
		/// Each setter raises PropertyChanged with its own name, even when the value is unchanged.
		/// </summary>
		public string TotalSize
		{
			get
			{
				return this._TotalSize;
			}
			set
			{
				this._TotalSize = value;
				this.NotifyChanged("TotalSize");
			}
		}
		public string UsedSize
		{
			get
			{
				return this._UsedSize;
			}
			set
			{
				this._UsedSize = value;
				this.NotifyChanged("UsedSize");
			}
		}
		public Double UsedSizeRate
		{
			get
			{
				return this._UsedSizeRate;
			}
			set
			{
				this._UsedSizeRate = value;
				this.NotifyChanged("UsedSizeRate");
			}
		}

		public string SelectedItemSize
		{
			get
			{
				return this._SelectedItemSize;
			}
			set
			{
				this._SelectedItemSize = value;
				this.NotifyChanged("SelectedItemSize");
			}
		}
		public Double SelectedItemSizeRate
		{
			get
			{
				return this._SelectedItemSizeRate;
			}
			set
			{
				this._SelectedItemSizeRate = value;
				this.NotifyChanged("SelectedItemSizeRate");
			}
		}
		public string BulkItemSize
		{
			get
			{
				return this._BulkItemSize;
			}
			set
			{
				this._BulkItemSize = value;
				this.NotifyChanged("BulkItemSize");
			}
		}
		public Double BulkItemSizeRate
		{
			get
			{
				return this._BulkItemSizeRate;
			}
			set
			{
				this._BulkItemSizeRate = value;
				this.NotifyChanged("BulkItemSizeRate");
			}
		}
	}
}
