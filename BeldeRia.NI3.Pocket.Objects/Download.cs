/*
 * A download record holds the source URL, target file name and folder, enclosure type, state,
 * sizes, percent done and date. Each is a plain get/set property with no checks. Nothing here
 * keeps the fields consistent: PercentCompleted is not derived from CurrentSize and TotalSize, so
 * whatever updates the sizes must set it too. The constructor gives ID 0, state and type None, and
 * empty strings instead of null.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - Download
	public class Download
	{
		#region Attributs

		private int _ID;
		private DownloadState _State;
		private EnclosureType _Type;
		private string _Url;
		private string _FileName;
		/// <summary>
		/// File paths elsewhere are built as DownloadPath + FileName, so this folder string ends
		/// with a separator.
		/// </summary>
		private string _DownloadPath;
		/// <summary>
		/// Byte counts are long, so sizes past int.MaxValue (about 2 GB) fit.
		/// </summary>
		private long _TotalSize;
		private long _CurrentSize;
		private int _PercentCompleted;
		private DateTime _DownloadDate;

		#endregion

		#region Proprietes

		public int ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public DownloadState State
		{
			get	{ return this._State; }
			set	{ this._State = value; }
		}

		public EnclosureType Type
		{
			get	{ return this._Type; }
			set	{ this._Type = value; }
		}

		public string Url
		{
			get	{ return this._Url; }
			set	{ this._Url = value; }
		}

		public string FileName
		{
			get	{ return this._FileName; }
			set	{ this._FileName = value; }
		}

		public string DownloadPath
		{
			get	{ return this._DownloadPath; }
			set	{ this._DownloadPath = value; }
		}

		public long TotalSize
		{
			get	{ return this._TotalSize; }
			set	{ this._TotalSize = value; }
		}

		public long CurrentSize
		{
			get	{ return this._CurrentSize; }
			set	{ this._CurrentSize = value; }
		}

		public int PercentCompleted
		{
			get	{ return this._PercentCompleted; }
			set	{ this._PercentCompleted = value; }
		}

		public DateTime DownloadDate
		{
			get	{ return this._DownloadDate; }
			set	{ this._DownloadDate = value; }
		}

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - Download
		/// </summary>
		public Download()
		{
			// Valeurs par défaut
			this.ID	= 0;
			this.State	= DownloadState.None;
			this.Type	= EnclosureType.None;
			this.Url	= "";
			this.FileName	= "";
			this.DownloadPath	= "";
			this.TotalSize	= 0;
			this.CurrentSize	= 0;
			this.PercentCompleted	= 0;
			// MinValue stands for no date yet. The tests expect a real date once a download
			// completes.
			this.DownloadDate	= DateTime.MinValue;
		}

		#endregion
	}
}
