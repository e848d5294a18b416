/*
 * Command with no icon that is available only while the browser window shows one of a fixed set of
 * pages, identified by the window's Text.
 */
using Selmerel.Localization;
using System.Linq;

namespace Selmerel.IDE
{
	public class BrowserCommandRedirectToWeb : BrowserCommandBase
	{		
		/// <summary>
		/// Entries are localized strings, so the list follows the current UI language.
		/// </summary>
		private string[] AllowedPages =
		{
			Localizable.Strings.DataProfile, Localizable.Strings.DocumentWindowDataQuality, Localizable.Strings.DocumentWindowDataArtifactOverview, Localizable.Strings.DataArtifactOverview,
			Localizable.Strings.DocumentWindowDataArtifactRequestAccess, Localizable.Strings.DataArtifactRequestAccess, Localizable.Strings.DataGovernanceGlossary,
			Localizable.Strings.DataGovernanceScheduler, Localizable.Strings.DataGovernanceAccessManagement, Localizable.Strings.DataGovernanceLineageAndImpact, Localizable.Strings.DataGovernanceHomeArtifacts
		};

		public BrowserCommandRedirectToWeb()
		{
			this.Descriptor = Localizable.Commands.BrowserCommandRedirectToWeb;
		}

		public override bool Enabled => base.Enabled && CheckAllowedPages();

        protected override void Perform()
		{
		}

		private bool CheckAllowedPages()
		{
			// Contains on a string array uses default string equality, which is exact and
			// case-sensitive. A null window never reaches this line because base.Enabled is
			// evaluated first.
			if(AllowedPages.Contains(DocumentWindowBrowserBase.Text))
				return true;

			return false;
		}
	}
}
