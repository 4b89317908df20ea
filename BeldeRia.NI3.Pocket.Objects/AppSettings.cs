/*
 * Holds the application's settings in one mutable object. The constructor first fills fixed
 * identity, command-line, file, registry and redirect values. It then resets every user preference
 * to false, an empty string or zero. Every field is public and writable, so any code holding the
 * instance can change it, and nothing here loads or saves values.
 */
using System;
namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - AppSettings
	public class AppSettings
	{
		#region Attributs

		/// <summary>
		/// User preferences start at false, "" or 0, so callers must assign real values before
		/// relying on them.
		/// </summary>
		public bool EnableLogs;
		public bool UseProxy;
		/// <summary>
		/// Proxy settings, the port included, are strings, and an empty string marks them as not
		/// set.
		/// </summary>
		public string ProxyAddress;
		public string ProxyPort;
		public string ProxyUser;
		public string ProxyPassword;
		public bool WorkOffline;
		public string Guid;
		public int LastFeedIdReceived;
		/// <summary>
		/// A value of zero here and in NumberDownloadThreads is only the constructor default, not a
		/// computed limit.
		/// </summary>
		public int NewsListMaxItems;
		public bool SaveLogsToFile;
		public bool FirstTimeRun;
		public bool JustUpdated;
		public string DownloadsDir;
		public bool DisableScriptElements;
		public int NumberDownloadThreads;

		/// <summary>
		/// These fixed values are plain fields, not constants, so they can still be overwritten
		/// after construction.
		/// </summary>
		public string PRODUCT_NAME;
		public string PRODUCT_TAG;
		public string APP_VERSION;
		public string APP_REGISTRY_PATH;
		public string APP_FILE_ASSOCIATION_EXTENSION;
		public string COMPANY_NAME;
		public string DIR_DOWNLOADS;
		public string MY_RSSCACHE_URL;

		public string CMDLINE_HIDDEN;
		public string CMDLINE_FILE;

		public string FILE_DEBUG;
		/// <summary>
		/// Both registry paths below are relative keys that begin with this same name, so if it
		/// changes, those two strings must change with it.
		/// </summary>
		public string REGISTRY_NIFILE;
		public string REGISTRY_NIFILE_OPEN_COMMAND_PATH;
		public string REGISTRY_NIFILE_DEFAULT_ICON_PATH;
		public string REGISTRY_NIFILE_NAME;
		public string REGISTRY_NIFILE_BROWSERFLAGS;
		public int REGISTRY_NIFILE_BROWSERFLAGS_VALUE;
		public string REGISTRY_NIFILE_EDITFLAGS;
		public int    REGISTRY_NIFILE_EDITFLAGS_VALUE;
		public string URL_REDIRECT_DONATE_FR;
		public string URL_REDIRECT_DONATE_EN;
		/// <summary>
		/// These names repeat the ".nix" extension as literal text, so changing
		/// APP_FILE_ASSOCIATION_EXTENSION does not update them.
		/// </summary>
		public string FILE_CONFIG_FR;
		public string FILE_CONFIG_EN;

		#endregion

		#region Constructeurs
		/// <summary>
		/// Constructeur - AppSettings
		/// </summary>
		public AppSettings()
		{
			// Application
			this.PRODUCT_NAME   = "News Interceptor 3 Pocket";
			this.PRODUCT_TAG	= "NI3P";
			this.APP_VERSION    = "3.0b3";
			this.APP_REGISTRY_PATH = @"Software\BeldeRia Technologies\News Interceptor 3 Pocket";
			this.APP_FILE_ASSOCIATION_EXTENSION = ".nix";
			this.COMPANY_NAME	= "BeldeRia Technologies";
			this.DIR_DOWNLOADS	= "Downloads";
			this.MY_RSSCACHE_URL = "my.feedcache.example";

			// Ligne de commande
			this.CMDLINE_HIDDEN	= "/hidden";
			this.CMDLINE_FILE	= "/file";

			// Settings
			this.FILE_DEBUG		= "debug.txt";
			this.REGISTRY_NIFILE= "NewsInterceptor.File";
			// Path under the REGISTRY_NIFILE key, written with backslashes as registry key
			// separators.
			this.REGISTRY_NIFILE_OPEN_COMMAND_PATH = @"NewsInterceptor.File\shell\open\command";
			this.REGISTRY_NIFILE_DEFAULT_ICON_PATH = @"NewsInterceptor.File\DefaultIcon";
			this.REGISTRY_NIFILE_NAME = "News Interceptor File";
			this.REGISTRY_NIFILE_BROWSERFLAGS = "BrowserFlags";
			this.REGISTRY_NIFILE_BROWSERFLAGS_VALUE = 8;
			this.REGISTRY_NIFILE_EDITFLAGS = "EditFlags";
			this.REGISTRY_NIFILE_EDITFLAGS_VALUE = 65538;
			this.URL_REDIRECT_DONATE_FR = "http://www.product-site.example/pageRedirect.aspx?k=donate&l=fr";
			this.URL_REDIRECT_DONATE_EN = "http://www.product-site.example/pageRedirect.aspx?k=donate&l=en";
			this.FILE_CONFIG_FR = "config_fr.nix";
			this.FILE_CONFIG_EN = "config_en.nix";

			// Valeurs par défaut
			this.EnableLogs			= false;
			this.UseProxy			= false;
			this.ProxyAddress		= "";
			this.ProxyPort			= "";
			this.ProxyUser			= "";
			this.ProxyPassword		= "";
			this.WorkOffline		= false;
			this.Guid				= "";
			this.LastFeedIdReceived	= 0;
			this.NewsListMaxItems	= 0;
			this.SaveLogsToFile		= false;
			this.FirstTimeRun		= false;
			this.JustUpdated		= false;
			this.DownloadsDir		= "";
			this.DisableScriptElements	= false;
			this.NumberDownloadThreads	= 0;
		}
		#endregion
	}
}
