using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - Collection
	public class Collection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructor - Collection
		/// </summary>
		public Collection()
		{
		}

		/// <summary>
		/// Accesseur - Collection[]
		/// </summary>
		public Object this[string key]
		{
			get
			{
				// Returns the first entry stored under the key, or null when no entry has it. A
				// stored null value also reads back as null.
				return this.BaseGet(key);
			}
			set
			{
				// Replaces the value of the first entry with this key, or appends a new entry when
				// the key is absent.
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - Collection[]
		/// </summary>
		public Object this[int index]
		{
			get
			{
				// Throws ArgumentOutOfRangeException when the index is outside 0..Count-1.
				return this.BaseGet(index);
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
		public Object[] AllValues
		{
			get
			{
				return this.BaseGetAllValues();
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
		public void Add(string key, Object value)
		{
			// A duplicate key is not rejected. A second entry is appended, and the key indexer
			// only sees the first.
			this.BaseAdd(key, value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			// Removes every entry stored under the key. Nothing happens when the key is absent.
			this.BaseRemove(key);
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
	}
}
