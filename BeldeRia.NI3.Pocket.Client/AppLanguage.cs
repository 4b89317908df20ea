namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// English is the zero value, so a language never chosen reads as English.
	/// </summary>
	public enum AppLanguage
	{
		English,
		French
	}
}
