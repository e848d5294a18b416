/*
 * Enumerations for a role, a shape display mode and an entity configuration mode.
 */
namespace Selmerel.TransferControls
{
	public enum Role
	{
		Source,
		Destination,
		SourceAndDestination
	}

	public enum ShapeDisplayMode
	{
		Standard,
		Referenced
	}

	public enum SyncMapEntityConfigMode
	{
		Settings,
		DataMapping
	}
}
