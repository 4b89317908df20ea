/*
 * Describes one display style with English and French names, author details, a kind and a CSS file
 * name. Both constructors leave every string empty and the kind Undefined. ToString shows only the
 * English name.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - Style
	public class Style
	{
		#region Attributs

		private string _ID;
		private string _NameEn;
		private string _NameFr;
		private string _AuthorName;
		private string _AuthorEmail;
		private string _AuthorUrl;
		private StyleType _Type;
		private string _CssFile;

		#endregion

		#region Proprietes

		/// <summary>
		/// StyleCollection.Add(Style) uses this value as its key, and a new Style has an empty ID.
		/// </summary>
		public string ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public string NameEn
		{
			get	{ return this._NameEn; }
			set	{ this._NameEn = value; }
		}

		public string NameFr
		{
			get	{ return this._NameFr; }
			set	{ this._NameFr = value; }
		}

		public string AuthorName
		{
			get	{ return this._AuthorName; }
			set	{ this._AuthorName = value; }
		}

		public string AuthorEmail
		{
			get	{ return this._AuthorEmail; }
			set	{ this._AuthorEmail = value; }
		}

		public string AuthorUrl
		{
			get	{ return this._AuthorUrl; }
			set	{ this._AuthorUrl = value; }
		}

		public StyleType Type
		{
			get	{ return this._Type; }
			set	{ this._Type = value; }
		}

		public string CssFile
		{
			get	{ return this._CssFile; }
			set	{ this._CssFile = value; }
		}
		
		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - Style
		/// </summary>
		public Style()
			: this("")
		{
		}

		/// <summary>
		/// Constructeur - Style
		/// </summary>
		public Style(string styleUrl)
		{
			// Valeurs par défaut
			this.ID			= "";
			// Strings start empty, not null, so ToString and the collection key work on a new
			// instance.
			this.NameEn		= "";
			this.NameFr		= "";
			this.AuthorName = "";
			this.AuthorEmail= "";
			this.AuthorUrl	= "";
			// Set explicitly because zero is not a StyleType member.
			this.Type		= StyleType.Undefined;
			this.CssFile	= "";
		}

		#endregion

		#region Methodes

		/// <summary>
		/// ToString
		/// </summary>
		/// <returns>Nom du style</returns>
		public override string ToString()
		{
			// The French name is ignored, so an unnamed style shows as an empty string.
			return this.NameEn;
		}
		#endregion
	}
}
