using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - CategoryCollection
	public class CategoryCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - CategoryCollection
		/// </summary>
		public CategoryCollection()
		{
		}

		/// <summary>
		/// Accesseur - CategoryCollection[]
		/// </summary>
		public Category this[string key]
		{
			get
			{
				// A missing key yields null. An entry of another type added through the base class
				// would make this cast throw.
				return (Category)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - CategoryCollection[]
		/// </summary>
		public Category this[int index]
		{
			get
			{
				return (Category)this.BaseGet(index);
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
		public Category[] AllValues
		{
			get
			{
				// The typed overload builds a Category[], so the cast holds. It throws if a stored
				// value is not a Category.
				return (Category[])this.BaseGetAllValues(typeof(Category));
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
		public void Add(string key, Category value)
		{
			// A duplicate key is appended, not replaced, and lookups by key return only the first
			// entry.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(Category value)
		{
			// The key is the category ID as text, which matches Remove(Category). A null category
			// throws here.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(Category category)
		{
			// Removes all entries keyed by this ID. This finds entries added by hand only if they
			// used the same text key.
			this.BaseRemove(category.ID.ToString());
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
