/*
 * A log entry holds an ID, time, source, message text and LogType as plain get/set properties. A
 * new entry is stamped with the current local time and defaults to type Info, with an empty source
 * and message.
 */
using System;

namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - Log
	public class Log
	{
		#region Attributs

		private int _ID;
		private DateTime _Date;
		private string _Source;
		private string _Message;
		private LogType _Type;

		#endregion

		#region Proprietes

		public int ID
		{
			get	{ return this._ID; }
			set	{ this._ID = value; }
		}

		public DateTime Date
		{
			get	{ return this._Date; }
			set	{ this._Date = value; }
		}

		public string Source
		{
			get	{ return this._Source; }
			set	{ this._Source = value; }
		}

		public string Message
		{
			get	{ return this._Message; }
			set	{ this._Message = value; }
		}

		public LogType Type
		{
			get	{ return this._Type; }
			set	{ this._Type = value; }
		}

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - Log
		/// </summary>
		public Log()
		{
			// Valeurs par défaut
			this.ID	= 0;
			// This is local time, not UTC, taken at construction. An entry built first and filled
			// in later keeps the construction time.
			this.Date	= DateTime.Now;
			this.Source	= "";
			this.Message	= "";
			this.Type	= LogType.Info;
		}

		#endregion
	}
}
