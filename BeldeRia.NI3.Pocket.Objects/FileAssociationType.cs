/*
 * File association states; unset fields default to None, the zero member.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum FileAssociationType
	{
		None,
		Associated,
		DifferentAssociation,
		AssociatedOtherVersion
	}
}
