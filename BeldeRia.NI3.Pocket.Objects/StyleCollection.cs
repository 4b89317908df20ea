using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - StyleCollection
	public class StyleCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - StyleCollection
		/// </summary>
		public StyleCollection()
		{
		}

		/// <summary>
		/// Accesseur - StyleCollection[]
		/// </summary>
		public Style this[string key]
		{
			get
			{
				// Returns null for an unknown key.
				return (Style)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - StyleCollection[]
		/// </summary>
		public Style this[int index]
		{
			get
			{
				return (Style)this.BaseGet(index);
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
		public Style[] AllValues
		{
			get
			{
				// Throws if any value stored is not a Style.
				return (Style[])this.BaseGetAllValues(typeof(Style));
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
		public void Add(string key, Style value)
		{
			// A repeated key adds a second entry and does not overwrite.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(Style value)
		{
			// Uses the string ID as the key. The default ID "" makes every unset style share one
			// key, and a null ID throws.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(Style style)
		{
			// Removes all entries stored under the style's current ID.
			this.BaseRemove(style.ID.ToString());
		}

		// Methode - Remove
		public void Remove(int index)
		{
			// Index-based removal shifts every later entry down by one.
			this.BaseRemoveAt(index);
		}

		// Methode - Clear
		public void Clear()
		{
			this.BaseClear();
		}
	}
}
