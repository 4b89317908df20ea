/*
 * Style kinds; zero matches no member, so Style sets Undefined explicitly.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum StyleType
	{
		Undefined = -1,
		Css = 1
	}
}
