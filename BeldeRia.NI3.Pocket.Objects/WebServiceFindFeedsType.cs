/*
 * Feed search modes numbered from one; zero matches no defined member.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum WebServiceFindFeedsType
	{
		LatestAdded = 1,
		SearchByKeyword = 2,
		LatestAddedSinceId = 3,
		MostPopular = 4
	}
}
