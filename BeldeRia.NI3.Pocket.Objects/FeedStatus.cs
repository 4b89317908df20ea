/*
 * Feed parse states; Undefined is -1, so a zero default reads as Parsed.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum FeedStatus
	{
		Undefined = -1,
		Parsed = 0,
		Parsing = 1,
		ErrorServer = 2
	}
}
