/*
 * Defines exception types for resource catalog failures, all deriving from
 * ResourceCatalogException so that one catch covers them. Most subclasses build their text from a
 * localized format string in a private static GetMessage. The method is static because it runs in
 * the base constructor call, before the instance exists. ArtifactNotMarkedForCatalogException
 * instead takes the caller's message as it is.
 */
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public class ResourceCatalogException : Exception
	{
		public ResourceCatalogException(string message) : base(message)
		{
		}

		public ResourceCatalogException(string message, Exception exception) : base(message, exception)
		{
		}
	}

	public class ResourceCatalogArtifactDataQualityUnStableException : ResourceCatalogException
	{
		/// <summary>
		/// Takes no arguments, because the unstable data quality message has no placeholders.
		/// </summary>
		public ResourceCatalogArtifactDataQualityUnStableException() : base(GetMessage())
		{
		}

		private static string GetMessage() => Messages.ResourceCatalogArtifactDataQualityUnstable.Text;
	}

	public class ResourceCatalogArtifactNotFoundException : ResourceCatalogException
	{
		public ResourceCatalogArtifactNotFoundException(string path) : base(GetMessage(path))
		{
		}

		public ResourceCatalogArtifactNotFoundException(long id) : base(GetMessage(id))
		{
		}

		/// <summary>
		/// Lookup by id and lookup by path use different messages; the path form reports a deployed
		/// artifact missing on the target server.
		/// </summary>
		private static string GetMessage(long id) => string.Format(Messages.ResourceCatalogArtifactNotFoundById.Text, id);

		private static string GetMessage(string path) => string.Format(Messages.DeployedArtifactP0DoesNotExistOnTheTargetServer.Text, path);
	}

	public class ResourceCatalogArtifactAccessDeniedException : ResourceCatalogException
	{
		public ResourceCatalogArtifactAccessDeniedException(string artifact, string username) : base(GetMessage(artifact, username))
		{
		}

		/// <summary>
		/// The user name is passed first and fills the first placeholder, with the artifact second.
		/// </summary>
		private static string GetMessage(string artifact, string username) => string.Format(Messages.ResourceCatalogArtifactAccessDenied.Text, username, artifact);
	}

	public class ResourceCatalogDeployedDocumentNotFoundException : ResourceCatalogException
	{
		public ResourceCatalogDeployedDocumentNotFoundException(string filepath, string deploymentName) : base(GetMessage(filepath, deploymentName))
		{
		}

		/// <summary>
		/// The file path fills the first placeholder and the deployment name the second.
		/// </summary>
		private static string GetMessage(string filepath, string deploymentName) => string.Format(Messages.ResourceCatalogDeployedDocumentNotFoundForDeploymentP0P1.Text, filepath, deploymentName);
	}

	public class ArtifactNotMarkedForCatalogException : ResourceCatalogException
	{
		public ArtifactNotMarkedForCatalogException(string message) : base(message)
		{
		}

		public ArtifactNotMarkedForCatalogException(string message, Exception exception) : base(message, exception)
		{
		}
	}
}
