/*
 * Main client window that reuses the studio form base and only changes its icon and layout file
 * names by product type.
 */
extern alias IDE;
using IDE::Selmerel.IDE;
using Selmerel.Lorlavia.WPF;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.ReportMiner.Client
{
	public class ReportMinerClientForm : StudioFormBase
	{
		public ReportMinerClientForm(string initialFilePath)
			: base(initialFilePath)
		{
		}

		public ReportMinerClientForm(string initialFilePath, ApplicationDifferentiatorSettings settings)
			: base(initialFilePath, settings)
		{
		}

		protected override void SetFormProperties()
		{
			base.SetFormProperties();
			Icon = IconManager.GetIcon("RM-icon");
			// Standalone uses the default layout files; every other product type, such as
			// Community, uses the RM-suffixed ones.
			if (Selmerel.Core.JaldaLinContext.ProductType == ProductType.ReportMinerStandAlone)
			{
				base.WindowsbarLayoutFileName = "DefaultBarLayout.xml";
				base.WindowsLayoutFileName = "DefaultWPFWindowLayout.xml";
			}
			else
			{
				base.WindowsbarLayoutFileName = "DefaultBarLayoutRM.xml";
				base.WindowsLayoutFileName = "DefaultWPFWindowLayoutRM.xml";
			}
		}
	}
}
