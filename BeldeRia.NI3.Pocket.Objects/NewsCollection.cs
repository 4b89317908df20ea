using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - NewsCollection
	public class NewsCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - NewsCollection
		/// </summary>
		public NewsCollection()
		{
		}

		/// <summary>
		/// Accesseur - NewsCollection[]
		/// </summary>
		public News this[string key]
		{
			get
			{
				// Returns null if no news item has this key.
				return (News)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - NewsCollection[]
		/// </summary>
		public News this[int index]
		{
			get
			{
				return (News)this.BaseGet(index);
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
		public News[] AllValues
		{
			get
			{
				// The cast to News[] holds only when all values are News.
				return (News[])this.BaseGetAllValues(typeof(News));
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
		public void Add(string key, News value)
		{
			// A duplicate key is appended, and key lookups see only the first entry.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(News value)
		{
			// Keyed by ID text, matching Remove(News). A null item throws.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(News news)
		{
			// Deletes every entry keyed by this ID.
			this.BaseRemove(news.ID.ToString());
		}

		// Methode - Remove
		public void Remove(int index)
		{
			// Later indexes shift down after removal.
			this.BaseRemoveAt(index);
		}

		// Methode - Clear
		public void Clear()
		{
			this.BaseClear();
		}
	}
}
