using System;
using System.Collections.Specialized;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Class - LogCollection
	public class LogCollection : NameObjectCollectionBase
	{
		/// <summary>
		/// Constructeur - LogCollection
		/// </summary>
		public LogCollection()
		{
		}

		/// <summary>
		/// Accesseur - LogCollection[]
		/// </summary>
		public Log this[string key]
		{
			get
			{
				// A missing key returns null, not an exception.
				return (Log)this.BaseGet(key);
			}
			set
			{
				this.BaseSet(key, value);
			}
		}

		/// <summary>
		/// Accesseur - LogCollection[]
		/// </summary>
		public Log this[int index]
		{
			get
			{
				return (Log)this.BaseGet(index);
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
		public Log[] AllValues
		{
			get
			{
				// The typed array cast is valid only while every stored value is a Log.
				return (Log[])this.BaseGetAllValues(typeof(Log));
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
		public void Add(string key, Log value)
		{
			// Duplicate keys are allowed. Only the first one is reachable by key.
			this.BaseAdd(key, value);
		}

		// Methode - Add
		public void Add(Log value)
		{
			// The key is the log's ID as text. Logs with equal IDs are both kept but share one
			// key.
			this.BaseAdd(value.ID.ToString(), value);
		}

		// Methode - Remove
		public void Remove(string key)
		{
			this.BaseRemove(key);
		}

		// Methode - Remove
		public void Remove(Log log)
		{
			// Removes every entry under that ID. A null log throws.
			this.BaseRemove(log.ID.ToString());
		}

		// Methode - Remove
		public void Remove(int index)
		{
			// Throws when the index is out of range.
			this.BaseRemoveAt(index);
		}

		// Methode - Clear
		public void Clear()
		{
			this.BaseClear();
		}
	}
}
