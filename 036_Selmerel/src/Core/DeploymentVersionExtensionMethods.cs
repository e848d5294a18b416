/*
 * Turns a file path into a slash-separated artifact namespace, relative to the current project
 * path.
 */
using Selmerel.DataContracts;

namespace Selmerel.Core
{
	public static class DeploymentVersionExtensionMethods
	{
		public static string ToDepNamespace(this string namespaceName)
		{
			// Every dot becomes a slash, so "A.B.C" gives "A/B/C".
			return namespaceName.Replace(".", "/");
		}

		public static string GetNamespaceFromFilePath(string filePath)
		{
			string relativeFilePath = ResourceCatalogPathHandler.GetCatalogFilePath(filePath);
			return new ResourceCatalogPathHandler(null).GetValidArtifactNamespace(relativeFilePath, JaldaLinContext.ProjectController?.CurrentProjectPath).ToDepNamespace();
		}
	}
}
