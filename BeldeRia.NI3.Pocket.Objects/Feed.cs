/*
 * A feed record holds its identity, category link, source and site addresses, metadata strings,
 * status, last parser error, error count, last parse date and news items. All are plain get/set
 * properties. The constructor uses empty strings rather than null, status Undefined, no error,
 * zero errors, DateTime.MinValue and an empty NewsCollection. As a result, a new feed's NewsList
 * can be read or added to without a null check. Because Status carries XmlIgnore, a feed read back
 * from XML keeps the constructor's Undefined.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - Feed
	public class Feed
	{
		#region Attributs

		private int _ID;
		/// <summary>
		/// This holds the ID of a Category. A new feed has 0 here.
		/// </summary>
		private int _IdCategory;
		private string _Title;
		private string _Url;
		private string _SiteUrl;
		private string _Language;
		private string _Description;
		private string _Email;
		private string _FeedFormat;
		private string _FeedVersion;
		private FeedStatus _Status;
		/// <summary>
		/// This holds only the most recent parser result, so a later success would need to reset it
		/// to NoError.
		/// </summary>
		private ParserErrorCode _LastErrorCode;
		/// <summary>
		/// This is a running count. Nothing in this class raises or resets it.
		/// </summary>
		private int _TotalErrors;
		/// <summary>
		/// DateTime.MinValue means the feed has not been parsed yet.
		/// </summary>
		private DateTime _DateLastParsed;
		/// <summary>
		/// The setter replaces the whole collection rather than merging items into it.
		/// </summary>
		private NewsCollection _NewsList;

		#endregion

		#region Proprietes

		public int ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public int IdCategory
		{
			get	{ return this._IdCategory; }
			set	{ this._IdCategory = value; }
		}

		public string Title
		{
			get	{ return this._Title; }
			set	{ this._Title = value; }
		}

		public string Url
		{
			get	{ return this._Url; }
			set	{ this._Url = value; }
		}

		public string SiteUrl
		{
			get	{ return this._SiteUrl; }
			set	{ this._SiteUrl = value; }
		}

		public string Language
		{
			get	{ return this._Language; }
			set	{ this._Language = value; }
		}

		public string Description
		{
			get	{ return this._Description; }
			set	{ this._Description = value; }
		}

		public string Email
		{
			get	{ return this._Email; }
			set	{ this._Email = value; }
		}

		public string FeedFormat
		{
			get	{ return this._FeedFormat; }
			set	{ this._FeedFormat = value; }
		}

		public string FeedVersion
		{
			get	{ return this._FeedVersion; }
			set	{ this._FeedVersion = value; }
		}

		/// <summary>
		/// Not kept on disk: a feed saved while Parsing would never be queued again.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public FeedStatus Status
		{
			get	{ return this._Status; }
			set	{ this._Status = value; }
		}

		public ParserErrorCode LastErrorCode
		{
			get	{ return this._LastErrorCode; }
			set	{ this._LastErrorCode = value; }
		}

		public int TotalErrors
		{
			get	{ return this._TotalErrors; }
			set	{ this._TotalErrors = value; }
		}

		public DateTime DateLastParsed
		{
			get	{ return this._DateLastParsed; }
			set	{ this._DateLastParsed = value; }
		}

		public NewsCollection NewsList
		{
			get	{ return this._NewsList; }
			set	{ this._NewsList = value; }
		}

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - Feed
		/// </summary>
		public Feed()
		{
			// Valeurs par défaut
			this.ID	= 0;
			this.IdCategory	= 0;
			this.Title	= "";
			this.Url	= "";
			this.SiteUrl	= "";
			this.Language	= "";
			this.Description	= "";
			this.Email	= "";
			this.FeedFormat	= "";
			this.FeedVersion	= "";
			this.Status	= FeedStatus.Undefined;
			this.LastErrorCode	= ParserErrorCode.NoError;
			this.TotalErrors	= 0;
			this.DateLastParsed	= DateTime.MinValue;
			this.NewsList	= new NewsCollection();
		}

		#endregion
	}
}
