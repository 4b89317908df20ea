using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - FeedCollection
	public class FeedCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - FeedCollection
		/// </summary>
		public FeedCollection()
		{
		}

		/// <summary>
		/// Accesseur - FeedCollection[]
		/// </summary>
		public Feed this[string key]
		{
			get
			{
				// Returns null for an absent key.
				return (Feed)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - FeedCollection[]
		/// </summary>
		public Feed this[int index]
		{
			get
			{
				return (Feed)this.BaseGet(index);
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
		public Feed[] AllValues
		{
			get
			{
				// Throws if a stored value is not a Feed.
				return (Feed[])this.BaseGetAllValues(typeof(Feed));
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
		public void Add(string key, Feed value)
		{
			// Duplicates are kept, and only the first is reachable by key.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(Feed value)
		{
			// Keyed by ID text. Feeds from a search reply with the same ID collide under one key.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(Feed feed)
		{
			// Removes all entries for the feed's ID.
			this.BaseRemove(feed.ID.ToString());
		}

		// Methode - Remove
		public void Remove(int index)
		{
			// Throws when the index is out of range, and shifts later entries.
			this.BaseRemoveAt(index);
		}

		// Methode - Clear
		public void Clear()
		{
			this.BaseClear();
		}
	}
}
