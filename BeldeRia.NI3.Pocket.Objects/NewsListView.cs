/*
 * News list views numbered from one, so zero matches no member.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum NewsListView
	{
		LatestNews = 1,
		FavoriteNews = 2,
		Downloads = 3,
		NI3Pocket = 4,
		PersonalList = 5,
		Backup = 6
	}
}
