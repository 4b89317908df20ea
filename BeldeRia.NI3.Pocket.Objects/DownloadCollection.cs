using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - DownloadCollection
	public class DownloadCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - DownloadCollection
		/// </summary>
		public DownloadCollection()
		{
		}

		/// <summary>
		/// Accesseur - DownloadCollection[]
		/// </summary>
		public Download this[string key]
		{
			get
			{
				// Returns null when the key is absent.
				return (Download)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - DownloadCollection[]
		/// </summary>
		public Download this[int index]
		{
			get
			{
				return (Download)this.BaseGet(index);
			}
			set
			{
				this.BaseSet(index, value);
			}
		}

		/// <summary>
		/// Accesseur - AllKeys
		/// </summary>
		public String[] AllKeys
		{
			get
			{
				return this.BaseGetAllKeys();
			}
		}

		/// <summary>
		/// Accesseur - AllValues
		/// </summary>
		public Download[] AllValues
		{
			get
			{
				// The typed array cast holds only while all values are Download.
				return (Download[])this.BaseGetAllValues(typeof(Download));
			}
		}

		/// <summary>
		/// Accesseur - HasKeys
		/// </summary>
		public bool HasKeys
		{
			get
			{
				return this.BaseHasKeys();
			}
		}

		// Methode - Add
		public void Add(string key, Download value)
		{
			// A duplicate key is appended rather than replaced.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(Download value)
		{
			// Keyed by ID text, so Remove(Download) finds it again by the same ID.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(Download download)
		{
			// Removes every entry stored under this ID.
			this.BaseRemove(download.ID.ToString());
		}

		// Methode - Remove
		public void Remove(int index)
		{
			this.BaseRemoveAt(index);
		}

		// Methode - Clear
		public void Clear()
		{
			this.BaseClear();
		}

		// Methode - TotalCompletedDownloads
		public int TotalCompletedDownloads()
		{
			// Counts only the Completed state, so Error and in-progress downloads are excluded. An
			// empty collection returns 0.
			int totalCompletedDownload = 0;
			for(int i = 0 ; i < this.Count ; i++)
			{
				// A null value in the collection throws here.
				if(this[i].State == DownloadState.Completed)
				{
					totalCompletedDownload++;
				}
			}

			return totalCompletedDownload;
		}
	}
}
