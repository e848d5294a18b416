/*
 * Init-only data holder of a deployment id, DepFilePath and config name, fixed at creation.
 */
namespace Selmerel.DataContracts
{
	public class ActiveDeps
	{
		public long DeploymentId
		{
			get;
			init;

		}

		public string DepFilePath
		{
			get;
			init;

		}

		public string ConfigName
		{
			get;
			init;
		}
	}
}
