using System.Windows.Media;

namespace Selmerel.IDE;

/// <summary>
/// A plain property bag with no logic. WhitelabelContext starts from an empty instance, so every
/// string and image is null until the application fills it in.
/// </summary>
public class ApplicationDifferentiatorSettings
{
    #region Properties

    /// <summary>
    /// Main Form of the application
    /// </summary>
    public Type FormType { get; set; }
    
    /// <summary>
    /// Splash form of the application
    /// </summary>
    public Type SplashFormType { get; set; }
    

    /// <summary>
    /// A unique ID for your application. 
    /// Ex: 4CB26EE9-52A8-43DC-B83A-DA43ED81A83C
    /// </summary>
    public string UniqueAppId { get; set; }

    /// <summary>
    /// To be shown in the "About Box" menu. 
    /// Should be specified as an MultiLine string.
    /// </summary>
    public string AboutBoxCopyRightText { get; set; }

    /// <summary>
    /// To be shown in the "About Box" menu. 
    /// Should be specified as an MultiLine string
    /// </summary>
    public string AboutBoxDisclaimerText { get; set; }

    /// <summary>
    /// Application ICON that will be shown on the header of the main menu form.
    /// note that this image be part of the solution.
    /// The action for the property should be "Resource" and provide a high-res PNG to show the icon properly.
    /// </summary>
    public ImageSource ApplicationIcon { get; set; }

    /// <summary>
    /// To be shown on the header of the main menu form and "About Box".
    /// Ex: DataWarehouse
    /// </summary>
    public string ApplicationText { get; set; }

    /// <summary>
    /// SplashScreen image shown during the startup.
    /// note that this image be part of the solution.
    /// The action for the property should be "Resource" and provide a high-res PNG to show the icon properly.
    /// </summary>
    public ImageSource SpashScreenImage { get; set; }

    /// <summary>
    /// Image shown during the "About Box" menu.
    /// note that this image be part of the solution.
    /// The action for the property should be "Resource" and provide a high-res PNG to show the icon properly.
    /// </summary>
    public ImageSource AboutBoxImage { get; set; }
    /// <summary>
    /// Nothing here derives one image from another. AboutBoxDarkImage does not fall back to
    /// AboutBoxImage, and each banner must be set on its own.
    /// </summary>
    public ImageSource AboutBoxDarkImage { get; set; }
    public ImageSource LicenseBannerImage { get; set; }
    public ImageSource ConnectionBannerImage { get; set; }
    public ImageSource UserLoginBannerImage { get; set; }
    
    /// <summary>
    /// LicenseImage is separate from LicenseBannerImage, and neither one is filled from the other.
    /// </summary>
    public ImageSource LicenseImage { get; set; }

    /// <summary>
    /// Email address used in both the Toolbar, PopUPs and in Error forms.
    /// </summary>
    public string SupportEmail { get; set; }

    /// <summary>
    /// Website URL used in website form
    /// </summary>
    public string DefaultHelpUrlBase { get; set; }

    /// <summary>
    /// Website URL used in website form
    /// </summary>
    public string DefaultHelpUrl { get; set; }

    /// <summary>
    /// Company Name
    /// </summary>
    public string CompanyName { get; set; }

    /// <summary>
    /// To be shown in the Spash Screen of the Application, with the Disclaimer Text, width will ne adjusted automatically.
    /// </summary>
    public string SpashScreenDisclaimerText { get; set; }


    /// <summary>
    /// To be used in  Registration Window when requesting trials, Link to Getting Started page that is shown in Welcome page in Home Screen
    /// </summary>
    public string GettingStartedURL { get; set; }

    /// <summary>
    /// TrialStartedURL and GettingStartedURLTrial are independent of GettingStartedURL. No value is
    /// copied between them here, so each must be set separately.
    /// </summary>
    public string TrialStartedURL { get; set; }
    /// <summary>
    /// Left unset, this stays null like the other strings.
    /// </summary>
    public string GettingStartedURLTrial { get; set; }

    /// <summary>
    /// Font color for the splash screen
    /// Ex: Color DodgerBlue = Color.FromRgb(30, 144, 255);
    /// </summary>
    public Color SplashScreenFontColor { get; set; }
    #endregion
}
