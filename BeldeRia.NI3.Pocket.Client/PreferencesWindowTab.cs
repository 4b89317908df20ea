namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// The values are the tab indexes of PreferencesForm.
	/// </summary>
	public enum PreferencesWindowTab
	{
		General = 0,
		Feeds = 1,
		Downloads = 2,
		Proxy = 3,
		About = 4
	}
}
