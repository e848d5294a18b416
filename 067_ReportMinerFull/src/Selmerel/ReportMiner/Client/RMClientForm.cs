using Selmerel.Lorlavia.WPF;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ReportMiner.Client
{
	public class ReportMinerClientForm : StudioFormBase
	{
		public ReportMinerClientForm(string initialFilePath) : base(initialFilePath)
		{
		}

		public ReportMinerClientForm(string initialFilePath, ApplicationDifferentiatorSettings settings) : base(initialFilePath, settings)
		{
		}

		protected override void SetFormProperties()
		{
			base.SetFormProperties();
			this.Icon = IconManager.GetIcon("RM-icon");
			// The Express type loads the default layout files; any other type loads the
			// RM-suffixed ones.
			if (JaldaLinContext.ProductType == ProductType.ReportMinerExpress)
			{
				WindowsbarLayoutFileName = "DefaultBarLayout.xml";
				WindowsLayoutFileName = "DefaultWPFWindowLayout.xml";
			}
			else
			{
				WindowsbarLayoutFileName = "DefaultBarLayoutRM.xml";
				WindowsLayoutFileName = "DefaultWPFWindowLayoutRM.xml";
			}
		}
	}

	public class CommunitySplash : Selmerel.Lorlavia.SplashScreen
	{
		private readonly string splashScreenImage = Localizable.Images.RMSplash;
		public CommunitySplash()
		{
			BackgroundImage = IconManager.GetImage(splashScreenImage);
		}
		public CommunitySplash(ApplicationDifferentiatorSettings settings)
		{
			splashScreenImage = Localizable.Images.RMSplash;
			BackgroundImage = IconManager.GetImage(splashScreenImage);
			if (settings.SpashScreenImage != null)
			{
				BackgroundImage = settings.SpashScreenImage;
			}
			CopyrightText = settings.SpashScreenDisclaimerText ?? Localizable.Controls.Splash_labelRMCopyright_Text;
		}
	}
}
