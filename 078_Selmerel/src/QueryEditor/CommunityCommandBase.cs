/*
 * Commands that mostly open a fixed web address in a new in-IDE browser document through the
 * shared OpenURL helper, passing each command's localized tooltip as the text argument. Two
 * commands derive from DevCommandBase instead: one downloads the current server's OpenAPI
 * description to a JSON file, and the other writes a client diagnostics XML file. Every concrete
 * command here reports itself as always enabled. The link commands differ only in the address and
 * descriptor they use and in whether they set an icon.
 */
using System;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
  /*===============================================================================================
	* CLASS COMMUNITY COMMAND BASE
  *==============================================================================================*/
  internal abstract class CommunityCommandBase : QueryEditorCommandBase
  {
    /// <summary>
    /// Asks the IDE for a document by type-name string and casts the result; a wrong type fails the
    /// cast, and a relative or malformed url makes the Uri constructor throw, both ending in the
    /// catch.
    /// </summary>
    protected void OpenURL(string url, string text)
    {
			try
			{
				DocumentWindowBrowserBaseWPF wnd = (DocumentWindowBrowserBaseWPF)IdeManager.Instance.CreateDocument("DocumentWindowBrowserBaseWPF");
				// HomeUri and Text are assigned on the window after CreateDocument has created it.
				wnd.HomeUri                   = new Uri(url, UriKind.Absolute);
				wnd.Text                      = text;
			}
			catch (Exception ex)
			{
				// Any failure above is shown with the localized could-not-open message alongside
				// the exception.
				InfoBoxWPF.ShowError(ex, Localizable.Messages.CouldNotOpenTheURL.Text);
			}
     }
  }

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND FACEBOOK
  *==============================================================================================*/
  internal class CommunityCommandFacebook : CommunityCommandBase
  {
    public CommunityCommandFacebook()
    {
      Name        = "Facebook";
      Descriptor  = Localizable.Commands.CommunityCommandFacebook;

      // The toolbar reuses the same image object as the menu.
      MenuImage   = IconManager.GetImage(Localizable.Images.Facebook16);
			ToolbarImage = MenuImage;
		}

    public override bool Enabled => true;

		protected override void Perform()
		{
			// The command's own tooltip text doubles as the text argument to OpenURL; the other
			// link commands follow the same pattern with their own descriptors.
			OpenURL("http://www.vendor.example/facebook", Localizable.Commands.CommunityCommandFacebook.TooltipText);
		}
	}

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND GENERATE OPEN API JSON
  *==============================================================================================*/
  internal class CommunityCommandGenerateOpenApiJson : DevCommandBase
  {
    public CommunityCommandGenerateOpenApiJson()
    {
      // No menu or toolbar image is assigned for this command.
      Name        = "CommunityCommandGenerateOpenApiJson";
      Descriptor  = Localizable.Commands.CommunityCommandGenerateOpenApiJson;
    }

    public override bool Enabled => true;

		protected override void Perform()
		{
			// ShowDialog returns a nullable bool; GetValueOrDefault turns both cancel and null
			// into false, so then nothing is downloaded.
			Microsoft.Win32.SaveFileDialog fdlg = new Microsoft.Win32.SaveFileDialog();
			FileTypeStr fileTypeStr = new FileTypeStr();
			
			fdlg.Filter = fileTypeStr.Json;
			if (fdlg.ShowDialog().GetValueOrDefault())
			{
				// The client is disposed after the single download; DownloadFile runs
				// synchronously and targets the current server URI with the swagger path appended
				// as a plain string.
				using (var client = new System.Net.WebClient())
				{
					// download api json
					client.DownloadFile(JaldaLinContext.Client.Servers.CurrentServerUri + @"/swagger/v1/swagger.json", fdlg.FileName);
				}
			}
		}
	}

	/*===============================================================================================
	* CLASS COMMUNITY COMMAND GETTIGN STARTED
	*==============================================================================================*/
	internal class CommunityCommandGettignStarted : CommunityCommandBase
	{
		public CommunityCommandGettignStarted()
		{
			// Name and class use the spelling GettignStarted, while the descriptor comes from the
			// CommunityCommandGettingStarted entry.
			Name                  = "GettignStarted";
			Descriptor            = Localizable.Commands.CommunityCommandGettingStarted;

			// No dedicated icon exists for this command; the missing-icon image fills both the
			// menu and toolbar slots.
			ImageSource image     = IconManager.MissingIconImage;
			object      imageWpf  = image;
			MenuImage             = image;
			ToolbarImage          = imageWpf;
		}

		public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example/", Localizable.Commands.CommunityCommandGettingStarted.TooltipText);
		}
	}

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND HOME
  *==============================================================================================*/
  internal class CommunityCommandHome : CommunityCommandBase
  {
    public CommunityCommandHome()
    {
      Name        = "Home";
      Descriptor  = Localizable.Commands.CommunityCommandHome;

      MenuImage   = IconManager.GetImage( Localizable.Images.Favicon16);
			ToolbarImage = MenuImage;
		}

    public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example", Localizable.Commands.CommunityCommandHome.TooltipText);
		}
	}

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND KNOWLEDGE BASE
  *==============================================================================================*/
  internal class CommunityCommandKnowledgeBase : CommunityCommandBase
  {
    public CommunityCommandKnowledgeBase()
    {
      // Like the support command, this one sets no images.
      Name        = "KnowledgeBase";
      Descriptor  = Localizable.Commands.CommunityCommandKnowledgeBase;
    }

    public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example/knowledge-base/", Localizable.Commands.CommunityCommandKnowledgeBase.TooltipText);
		}
	}

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND LINKED IN
  *==============================================================================================*/
  internal class CommunityCommandLinkedIn : CommunityCommandBase
  {
    public CommunityCommandLinkedIn()
    {
      Name        = "LinkedIn";
      Descriptor  = Localizable.Commands.CommunityCommandLinkedIn;

      MenuImage   = IconManager.GetImage(Localizable.Images.LinkedIn16);
			ToolbarImage = MenuImage;
		}

    public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example/linkedin", Localizable.Commands.CommunityCommandLinkedIn.TooltipText);
		}
	}

  /*===============================================================================================
	* CLASS COMMUNITY COMMAND SUPPORT
  *==============================================================================================*/
  internal class CommunityCommandSupport : CommunityCommandBase
  {
    public CommunityCommandSupport()
    {
      Name        = "Support";
      Descriptor  = Localizable.Commands.CommunityCommandSupport;
    }

    public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example/support", Localizable.Commands.CommunityCommandSupport.TooltipText);
		}
	}
  /*===============================================================================================
	* CLASS COMMUNITY COMMAND SUPPORT GENERATE DIAGNOSTICS FILE
  *==============================================================================================*/
  internal class CommunityCommandSupportGenerateDiagnosticsFile : DevCommandBase
  {
    public CommunityCommandSupportGenerateDiagnosticsFile()
    {
      Name        = "GenerateClientDiagnostics";
      Descriptor  = Localizable.Commands.CommunityCommandSupportGenerateDiagnosticsFile;
    }

    public override bool Enabled => true;

		protected override void Perform()
		{
			// A null or blank path from the save prompt stops the command before anything is
			// written.
			string filePath = GetFileToWrite(Localizable.Strings.DiagnosticsFilePath, FileType.Xml, Localizable.Strings.DiagnosticsFile, null);
			if (string.IsNullOrWhiteSpace(filePath))
				return;

			try
			{
				// Failures while gathering or writing diagnostics are reported in an error box
				// rather than passed on.
				DiagnosticsInfo.SaveClientInfoTo(null, filePath);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}

	/*===============================================================================================
	* CLASS COMMUNITY COMMAND TWITTER
	*==============================================================================================*/
	internal class CommunityCommandTwitter : CommunityCommandBase
  {
    public CommunityCommandTwitter()
    {
      Name        = "Twitter";
      Descriptor  = Localizable.Commands.CommunityCommandTwitter;

      MenuImage   = IconManager.GetImage(Localizable.Images.Twitter16);
			ToolbarImage = MenuImage;
		}

    public override bool Enabled => true;

		protected override void Perform()
		{
			OpenURL("http://www.vendor.example/twitter", Localizable.Commands.CommunityCommandTwitter.TooltipText);
		}
	}
}
