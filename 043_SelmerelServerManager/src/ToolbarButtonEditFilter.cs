/*
 * A checkable toolbar button that switches the job list window in and out of view-editing mode;
 * its checked state follows EditingView.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.ServerManager
{
  public class ToolbarButtonEditFilter : ServerJobListCommandBase
  {
    public ToolbarButtonEditFilter()
    {
      Category = "Views";
      var image = IconManager.GetImage(Localizable.Images.Edit16);
      var legacyMenuImage = image;
      ToolbarImage = image;
      MenuImage = legacyMenuImage;
      IsCheckable = true;
    }

    public override bool Checked => DocumentWindowjobList.EditingView;
    public DocumentWindowJobListWPF DocumentWindowjobList { get; set; }

    protected override void Perform()
    {
      try
      {
        // Each press flips the window's mode, and any failure is passed to HandleServerException
        // instead of propagating.
        if (!DocumentWindowjobList.EditingView)
          DocumentWindowjobList.EditView();
        else
          DocumentWindowjobList.DoneEditing();
      }
      catch (Exception ex)
      {
        HandleServerException(ex);
      }
    }
  }
}
