/*
 * Declares an empty class in the logging namespace, with no members.
 */
namespace JaldaLin.Logging
{
	public class FirmwareBroadcast
	{
	}
}
