/*
 * Popup that shows a linking instruction image and starts linking lights when its link button is
 * pressed. Pressing the button sends the linking command, opens a progress popup and moves its
 * progress from 0 to 1 over 12 seconds. When that animation finishes, both popups close with an OK
 * result. Cancel closes this popup with a Cancel result and sends nothing.
 */
namespace JaldaLin;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using ICSharpCode.SharpZipLib.Zip;

public class CrmxLinkWithLightsPopup : CrmxBasePopup, IScrollPopup
{
    /// <summary>
    /// The name is specific to this class, so Animate can tell this animation apart on the element.
    /// </summary>
    private const string ProgressAnimationKey = nameof(CrmxLinkWithLightsPopup) + "Animation";

    public CrmxLinkWithLightsPopup() : base()
    {
        Title = Localization.Current.todo_crmx_link_with_lights;

        var stackLayout = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
        };
        var image = new Image
        {
            Source = ResourceHelper.GetImageSource("crmx_link_with_lights_info.png"),
            InputTransparent = true,
            HeightRequest = SelmerelSizes.ScreenHeight / 2,
        };
        stackLayout.Children.Add(image);
        stackLayout.Children.Add(new SeparatorLine(true));
        var linkButton = new CrmxLinkButton();
        linkButton.Clicked += LinkButtonClickedHandler;
        stackLayout.Children.Add(linkButton);
        stackLayout.Children.Add(new SeparatorLine(true));
        AddButton(Localization.Current.general_cancel, CancelHandler);

        SetScrollContent(stackLayout);
    }

    private void LinkButtonClickedHandler()
    {
        // The command is not awaited, so the progress shown is timed and does not reflect any
        // reply from the lights.
        CrmxCore.Linking_1504(true);

        var progress = new SelmerelProgressPopup(null, true, null);
        progress.Message = Localization.Current.todo_crmx_link_with_lights;
        SelmerelNavigation.Current.ShowPopup(progress);
        // Start some animation and close popups when it is done
        this.Animate(
                ProgressAnimationKey,
                t =>
                {
                    // t runs from 0 to 1, updated every 16 ms across 12000 ms.
                    progress.Progress = t;
                },
                16u, 12000u,
                null,
                (arg1, arg2) => { PopupResult = PopupResult.OK; SelmerelNavigation.Current.ClosePopup(progress); SelmerelNavigation.Current.ClosePopup(this); },
                null);
    }

    private void CancelHandler(object sender, EventArgs e)
    {
        PopupResult = PopupResult.Cancel;
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
