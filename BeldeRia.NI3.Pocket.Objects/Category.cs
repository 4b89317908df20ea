/*
 * A category record with an integer ID and a name, both as get/set properties. A new instance
 * starts with ID 0 and an empty name, not null.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - Category
	public class Category
	{
		#region Attributs

		private int _ID;
		private string _Name;

		#endregion

		#region Proprietes

		public int ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public string Name
		{
			get	{ return this._Name; }
			set	{ this._Name = value; }
		}

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - Category
		/// </summary>
		public Category()
		{
			// Valeurs par défaut
			this.ID	= 0;
			this.Name	= "";
		}

		#endregion
	}
}
