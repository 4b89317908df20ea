/*
 * Carries the answer to an update check. ErrorCode starts at NoError, and the other fields keep
 * language defaults (false or null) until a caller fills them.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - ResponseCheckUpdate
	public class ResponseCheckUpdate
	{
		#region Attributs

		public bool NewerVersionAvailable;
		public string Product;
		public string LatestVersion;
		public string FileDownloadUrl;
		public string WebDownloadPage;
		public WebServiceErrorCode ErrorCode;

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - ResponseCheckUpdate
		/// </summary>
		public ResponseCheckUpdate()
		{
			// Valeur par défaut
			this.ErrorCode	= WebServiceErrorCode.NoError;
		}

		#endregion
	}
}
