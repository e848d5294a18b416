/*
 * Builds the about screen: app name, version, a button that opens the release notes, a divider,
 * and a web view filled with HTML from AboutBuilder, all stacked in one grid. The constructor
 * wires these up and ends by calling ActivateHiddenFeature. The OnHiddenFeature override is where
 * that base-page hook lands, and it turns on the developer features.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class AboutPage : SelmerelPage
{
    readonly SelmerelButton _releaseNotesButton;

    public AboutPage()
    {
        this.Title = AppInfo.ToNext(Localization.Current.sidebar_about);

        _releaseNotesButton = new SelmerelButton(false)
        {
            Text = Localization.Current.about_show_release_notes
        };
        _releaseNotesButton.Clicked += ReleaseNotesButtonClickedHandler;

        var html = AboutBuilder.GetAboutHtml();
        var web = new SelmerelWebView
        {
            Html = html
        };

        var name = new SelmerelLabel
        {
            Text = AppInfo.AppName,
            VerticalTextAlignment = TextAlignment.Center
        };

        var version = new SelmerelLabel
        {
            Text = AppInfo.GetAppVersionString(),
            VerticalTextAlignment = TextAlignment.Center
        };

        // The negative horizontal margin equals the page padding, so the divider runs past the
        // grid's padding out to the page edges.
        var line = new BoxView
        {
            BackgroundColor = SelmerelColors.DarkGrayColor,
            Margin = new Thickness(-SelmerelSizes.Spacing, 0)
        };

        // Rows from top to bottom are the name, the version, the button, an empty spacing row
        // (index 3, where nothing is placed), the 2-unit divider, and the web view, which takes
        // all remaining height.
        var layout = new Grid
        {
            Padding = SelmerelSizes.Spacing,
            RowSpacing = 0,

            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(SelmerelSizes.Header) },
                new RowDefinition { Height = new GridLength(SelmerelSizes.StandardHeight) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(SelmerelSizes.Spacing) },
                new RowDefinition { Height = new GridLength(2) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
            }
        };

        layout.Children_Add(name, 0, 0);
        layout.Children_Add(version, 0, 1);
        layout.Children_Add(_releaseNotesButton, 0, 2);
        layout.Children_Add(line, 0, 4);
        layout.Children_Add(web, 0, 5);

        this.SetContent(layout);

        this.ActivateHiddenFeature();
    }

    void ReleaseNotesButtonClickedHandler(object? sender, EventArgs e)
    {
        // Any exception from creating or pushing the release notes page is caught here and does
        // not leave the click handler. Debugger.Break stops in an attached debugger.
        try
        {
            var releaseNotesPage = new ReleaseNotesPage();
            SelmerelNavigation.Current.PushAsync(releaseNotesPage);
        }
        catch (Exception)
        {
            System.Diagnostics.Debugger.Break();
        }
    }

    protected override void OnHiddenFeature()
    {
        AppFeatures.ConfigureDevFeatures();
    }
}
