/*
 * Parser result codes; zero is NoError, so an unset value reads as success.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum ParserErrorCode
	{
		NoError			 = 0,
		InvalidUrl		 = 1,
		ErrorGettingContent    = 2,
		ErrorLoadingXml	= 3,
		UnsupportedXmlFormat   = 4
	}
}
