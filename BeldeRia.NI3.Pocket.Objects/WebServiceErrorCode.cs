/*
 * Web-service result codes; both response classes default to NoError, value zero.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum WebServiceErrorCode
	{
		NoError = 0,
		UnknownProduct = 1
	}
}
