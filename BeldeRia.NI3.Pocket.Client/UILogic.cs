using System;
using System.IO;
using System.Text;

using BeldeRia.NI3.Pocket.Objects;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// The settings of the forms and their texts in the current language.
	/// </summary>
	public sealed class UILogic
	{
		public static UISettings Settings = new UISettings();
		public static UIText Text = new UIText();

		private const string FILE_SETTINGS = "uisettings.xml";

		public static void SetCurrentLanguage(AppLanguage language)
		{
			Settings.Language = language;
			Text.Load(language);
		}

		public static void LoadSettingsFromDisk()
		{
			Settings = (UISettings)Logic.ReadXml(Helper.GetProductApplicationDataPath() + FILE_SETTINGS, typeof(UISettings));
			if(Settings == null) Settings = new UISettings();
		}

		public static void SaveSettingsToDisk()
		{
			Helper.CreateDirectory(Helper.GetProductApplicationDataPath());
			Logic.WriteXml(Helper.GetProductApplicationDataPath() + FILE_SETTINGS, Settings);
		}
	}

	// Classe - UISettings
	public class UISettings
	{
		public AppLanguage Language = AppLanguage.English;
		public bool ShowSplashOnStartup = true;
		public bool RefreshFeedsOnStartup = true;
		public bool AutoCheckUpdate = true;
		/// <summary>
		/// In minutes; one of the values the Preferences window lists.
		/// </summary>
		public int FeedRefreshTimeInterval = 30;
	}

	/// <summary>
	/// The texts of one language, read from its file beside the program (lines "key=value").
	/// </summary>
	public class UIText
	{
		private Collection _Texts = new Collection();

		public void Load(AppLanguage language)
		{
			string fileName = Helper.GetApplicationStartupPath() + ((language == AppLanguage.French) ? "texts_fr.txt" : "texts_en.txt");
			_Texts.Clear();
			try
			{
				foreach(string line in File.ReadAllLines(fileName, Encoding.UTF8))
				{
					int separator = line.IndexOf('=');
					if(separator > 0) _Texts[line.Substring(0, separator)] = line.Substring(separator + 1);
				}
			}
			catch(Exception e)
			{
				Logic.AddDebugLog("Error while reading texts " + fileName + ": " + e.Message, "UILogic", LogType.Error);
			}
		}

		/// <summary>
		/// A key with no text shows as itself.
		/// </summary>
		public string Show(string key)
		{
			object text = _Texts[key];
			return (text != null) ? (string)text : key;
		}
	}
}
