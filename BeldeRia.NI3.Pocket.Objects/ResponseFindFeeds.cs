namespace BeldeRia.NI3.Pocket.Objects
{
	// Classe - ResponseFindFeeds
	public class ResponseFindFeeds
	{
		#region Attributs

		/// <summary>
		/// Stays null until a reply fills it, so check it before enumerating.
		/// </summary>
		public FeedCollection FeedList;
		/// <summary>
		/// NoError by default, which is the enum's zero value.
		/// </summary>
		public WebServiceErrorCode ErrorCode;

		#endregion

		#region Constructeurs

		/// <summary>
		/// Constructeur - ResponseFindFeeds
		/// </summary>
		public ResponseFindFeeds()
		{
			// Valeur par défaut
			this.ErrorCode	= WebServiceErrorCode.NoError;
		}

		#endregion
	}
}
