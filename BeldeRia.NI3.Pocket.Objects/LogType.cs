/*
 * Log severities; an unset LogType field defaults to Info, value zero.
 */
namespace BeldeRia.NI3.Pocket.Objects
{
	public enum LogType
	{
		Info,
		Warning,
		Error
	}
}
