/*
 * Enclosure kinds; None is first, so it is the zero default.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum EnclosureType
	{
		None,
		Audio,
		Video,
		Image,
		Other,
		Document,
		Executable
	}
}
