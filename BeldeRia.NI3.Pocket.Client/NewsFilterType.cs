/*
 * Two filter choices for news lists: no filtering, or showing unread items.
 */
namespace BeldeRia.NI3.Pocket.Client
{
	public enum NewsFilterType
	{
		NoFilter,
		ShowUnread
	}
}
