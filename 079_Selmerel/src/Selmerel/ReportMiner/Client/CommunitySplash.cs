extern alias IDE;
using IDE::Selmerel.IDE;
using Selmerel.Lorlavia;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ReportMiner.Client
{
	public class CommunitySplash : SplashScreen
	{
		private static readonly bool isCloudDeployment = Selmerel.Core.DeploymentConfiguration.GetIsCloudDeployment();

		/// <summary>
		/// The cloud flag is read once per process, and each instance picks its default image from
		/// it.
		/// </summary>
		private readonly string splashScreenImage = (isCloudDeployment ? Selmerel.Localization.Localizable.Images.RMSplashCloud : Selmerel.Localization.Localizable.Images.RMSplash);

		public CommunitySplash()
		{
			base.BackgroundImage = global::Selmerel.WindowsControls.IconManager.GetImage(splashScreenImage);
		}

		public CommunitySplash(ApplicationDifferentiatorSettings settings)
			: this()
		{
			base.BackgroundImage = global::Selmerel.WindowsControls.IconManager.GetImage(splashScreenImage);
			if (settings.SpashScreenImage != null)
			{
				base.BackgroundImage = settings.SpashScreenImage;
			}
			if (settings.SpashScreenDisclaimerText != null)
			{
				base.CopyrightText = settings.SpashScreenDisclaimerText;
			}
			else
			{
				base.CopyrightText = Selmerel.Localization.Localizable.Controls.Splash_labelRMCopyright_Text;
			}
		}
	}
}
