/*
 * Declares a path-repair callback type and an enumeration of project kinds.
 */
namespace Selmerel.Versioning
{
	public delegate void RepairPathEvent(RepairPathEventArgs args);

	public enum ProjectType
	{
		Integration,
		DataWareHousing,
		Virtualization,
		RestApi,
		RestApiClient,
		Deployment,
		FileSystem,
	}
}
