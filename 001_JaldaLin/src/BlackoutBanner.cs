/*
 * Builds a gray bar, shown during a Blackout session, whose buttons call the static Blackout
 * actions. "Back to Blackout" clears the session and opens the Blackout app, and "Go to JaldaLin"
 * only clears the session. The grid has four columns sized auto, star, auto and auto.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace JaldaLin;

public class BlackoutBanner : Grid
{
    private SelmerelButton _configure;

    public BlackoutBanner()
    {
        HeightRequest = SelmerelSizes.StandardHeight;
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        BackgroundColor = SelmerelColors.GrayColor;

        var returnToSelmerel = new SelmerelButton
        {
            Text = "Go to JaldaLin",
            Margin = SelmerelSizes.Spacing,
            FontSize = SelmerelSizes.Micro,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.Start,
            Command = new Command(ExitToSelmerelHandler)
        };

        _configure = new SelmerelButton
        {
            Text = "CONFIGURE",
            Margin = SelmerelSizes.Spacing,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            FontSize = SelmerelSizes.Micro,
            IsVisible = false,
            Command = new Command(ConfigureHandler)
        };

        var back = new SelmerelButton
        {
            Text = "Back to Blackout",
            Margin = SelmerelSizes.Spacing,
            FontSize = SelmerelSizes.Micro,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.End,
            Command = new Command(BackHandler)
        };

        var test = new SelmerelButton
        {
            Text = "Test",
            Margin = SelmerelSizes.Spacing,
            FontSize = SelmerelSizes.Micro,
            FontAttributes = FontAttributes.Bold,
            HorizontalOptions = LayoutOptions.End,
            Command = new Command(TestHandler)
        };

        // The back button sits in the first column and the return button in the third, with the
        // star column between them taking the remaining width.
        this.Children_Add(back, 0, 0);
        this.Children_Add(returnToSelmerel, 2, 0);
    }

    private void ConfigureHandler()
    {
        // Opens the configuration page for the selected lights, taken from the filtered and sorted
        // light list.
        Blackout.ConfigureSelectedLights();
    }

    private void ExitToSelmerelHandler()
    {
        Blackout.ExitToSelmerel();
    }

    private void BackHandler()
    {
        // Clears the session first, then launches the Blackout app.
        Blackout.ExitToBlackout();
    }
    
    private void TestHandler()
    {
        // Opens the configuration page with a null light list.
        var page = new BlackoutLightPage(null);
        SelmerelNavigation.Current.PushAsync(page);
    }
}
