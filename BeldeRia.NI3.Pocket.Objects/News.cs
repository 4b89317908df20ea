/*
 * A news item of a feed holds its IdFeed and text fields. It also holds an optional enclosure
 * given by URL, type string and length, plus publication and reception dates and an IsNew flag,
 * all as get/set properties. The constructor sets every string to empty rather than null, numbers
 * to 0 and both dates to DateTime.MinValue. IsNew starts as true, so a freshly built item counts
 * as new until code clears the flag.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - News
	public class News
	{
		#region Attributs

		private int _ID;
		/// <summary>
		/// This refers to a Feed's ID.
		/// </summary>
		private int _IdFeed;
		private string _Title;
		private string _Link;
		private string _Content;
		private string _Summary;
		private string _Topic;
		private string _Author;
		private string _EnclosureUrl;
		/// <summary>
		/// The enclosure type is kept as a raw string here, while Download.Type holds an
		/// EnclosureType value.
		/// </summary>
		private string _EnclosureType;
		/// <summary>
		/// The length is an int, holding up to int.MaxValue bytes, whereas Download sizes use long.
		/// </summary>
		private int _EnclosureLength;
		private DateTime _DatePublished;
		private DateTime _DateReceived;
		private bool _IsNew;

		#endregion

		#region Proprietes

		public int ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public int IdFeed
		{
			get	{ return this._IdFeed; }
			set	{ this._IdFeed = value; }
		}

		public string Title
		{
			get	{ return this._Title; }
			set	{ this._Title = value; }
		}

		public string Link
		{
			get	{ return this._Link; }
			set	{ this._Link = value; }
		}

		public string Content
		{
			get	{ return this._Content; }
			set	{ this._Content = value; }
		}

		public string Summary
		{
			get	{ return this._Summary; }
			set	{ this._Summary = value; }
		}

		public string Topic
		{
			get	{ return this._Topic; }
			set	{ this._Topic = value; }
		}

		public string Author
		{
			get	{ return this._Author; }
			set	{ this._Author = value; }
		}

		public string EnclosureUrl
		{
			get	{ return this._EnclosureUrl; }
			set	{ this._EnclosureUrl = value; }
		}

		public string EnclosureType
		{
			get	{ return this._EnclosureType; }
			set	{ this._EnclosureType = value; }
		}

		public int EnclosureLength
		{
			get	{ return this._EnclosureLength; }
			set	{ this._EnclosureLength = value; }
		}

		public DateTime DatePublished
		{
			get	{ return this._DatePublished; }
			set	{ this._DatePublished = value; }
		}

		public DateTime DateReceived
		{
			get	{ return this._DateReceived; }
			set	{ this._DateReceived = value; }
		}

		public bool IsNew
		{
			get	{ return this._IsNew; }
			set	{ this._IsNew = value; }
		}

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - News
		/// </summary>
		public News()
		{
			// Valeurs par défaut
			this.ID	= 0;
			this.IdFeed	= 0;
			this.Title	= "";
			this.Link	= "";
			this.Content	= "";
			this.Summary	= "";
			this.Topic	= "";
			this.Author	= "";
			this.EnclosureUrl	= "";
			this.EnclosureType	= "";
			this.EnclosureLength	= 0;
			this.DatePublished	= DateTime.MinValue;
			this.DateReceived	= DateTime.MinValue;
			// New items start as new, which is the state NewsFilterType.ShowUnread filters on.
			this.IsNew	= true;
		}

		#endregion
	}
}
