/*
 * Checks catalog names and namespaces, collecting messages in the VerificationContext errors
 * instead of stopping at the first failure. CatalogInfoVerifier checks one ICatalogInfo and can
 * throw a ResourceCatalogException carrying all collected messages. CatalogInfoCollectionVerifier
 * is called once per file. Each of its Verify calls clears the errors of the previous item and
 * also checks that the artifact path built from name and namespace did not appear in an earlier
 * file. The seen paths are kept for the life of the instance, so uniqueness spans every call on
 * the same object.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core
{
	public class CatalogInfoCollectionVerifier : CatalogInfoVerifier
	{
		private readonly ResourceCatalogPathHandler _CatalogPathHandler;
		private readonly Dictionary<string, string> _UniqueArtifacts;

		public CatalogInfoCollectionVerifier()
		{
			_CatalogPathHandler = new ResourceCatalogPathHandler(null);
			_UniqueArtifacts = new Dictionary<string, string>();
		}

		public void Verify(string filePath, ICatalogInfo info)
		{
			// Only the error list is reset per file; _UniqueArtifacts keeps growing across calls.
			Errors.Clear();
			Verify(info);
			VerifyArtifactUniqueness(filePath, info.Name, info.Namespace);
		}

		private void VerifyArtifactUniqueness(string filePath, string artifactName, string artifactNamespace)
		{
			// A blank name or namespace gives no path to compare, so the uniqueness check is
			// skipped.
			if (string.IsNullOrWhiteSpace(artifactName) || string.IsNullOrWhiteSpace(artifactNamespace))
			{
				return;
			}

			string postedArtifactPath = _CatalogPathHandler.GetArtifactPath(artifactName, artifactNamespace);

			// The first file to post a path is the one remembered, and a later duplicate gets a
			// message naming that earlier file while the map stays unchanged.
			if (_UniqueArtifacts.TryGetValue(postedArtifactPath, out string existingArtifactFilePath))
			{
				AddMessage(Localizable.Messages.ArtifactP0DuplicateInFileP1.Text, postedArtifactPath, existingArtifactFilePath);
			}
			else
			{
				_UniqueArtifacts.Add(postedArtifactPath, filePath);
			}
		}
	}

	public class CatalogInfoVerifier : VerificationContext
	{
		public void Verify(ICatalogInfo info)
		{
			VerifyArtifactName(info.Name);
			VerifyArtifactNamespace(info.Namespace);
		}

		private void VerifyArtifactName(string name)
		{
			if (!Common.IsValidCatalogName(name))
			{
				AddMessage(Localizable.Messages.P0IsNotAValidCatalogName.Text, name);
			}

			// The two checks are independent, so one name can produce two messages. A null name
			// skips the length test, and a 513-character name adds a message.
			if (name?.Length > 512)
			{
				AddMessage(Localizable.Messages.ArtifactFieldP0CannotExceedP1Characters.Text, name, 512);
			}
		}

		private void VerifyArtifactNamespace(string nameSpace)
		{
			if (!Common.IsValidCatalogNamespace(nameSpace))
			{
				AddMessage(Localizable.Messages.P0IsNotAValidArtifactNamespace.Text, nameSpace);
			}
		}

		public void ThrowIfCatalogInfoHasErrors()
		{
			if (Errors.Any())
			{
				throw new ResourceCatalogException(Errors.MessagesText);
			}
		}

		/// <summary>
		/// Verifies <paramref name="info"/> for issues
		/// and if found, throws <see cref="ResourceCatalogException"/>.
		/// </summary>
		public void ThrowIfCatalogInfoHasErrors(ICatalogInfo info)
		{
			// Errors is not cleared first, so messages from earlier calls on the same instance are
			// thrown together with the new ones.
			Verify(info);
			ThrowIfCatalogInfoHasErrors();
		}
	}
}
