/*
 * Sixth wizard page: offers up to three firmware versions of the chosen product (latest, last and
 * custom) and stores the one tapped as Data.VersionToInstall. All three version buttons share one
 * click handler, which highlights the tapped button and enables Next. OnAppearing shows only the
 * buttons whose version exists. Next leads to the progress step, and Previous goes back to step 5.
 */
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class UpdateWizardStepView6 : UpdateWizardStepView
{
    private readonly SelmerelButton _latest;
    private readonly SelmerelButton _last;
    private readonly SelmerelButton _custom;
    private readonly SelmerelButton _next;
    
    public UpdateWizardStepView6()
    {
        Title = "STEP6. Please select a version to install. ALL lights will be updated to this version. Power lights off if you do NOT want to update";
        
        // Three auto rows hold the version buttons, each spanning both columns; the star row below
        // takes the remaining height and holds Previous and Next at its bottom.
        RowDefinitions = new RowDefinitionCollection
        {
            new() { Height = GridLength.Auto },
            new() { Height = GridLength.Auto },
            new() { Height = GridLength.Auto },
            new() { Height = GridLength.Star }
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new() { Width = GridLength.Star },
            new() { Width = GridLength.Star }
        };

        _latest = new SelmerelButton(false)
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
        };
        _last = new SelmerelButton(false)
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
        };
        _custom = new SelmerelButton(false)
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill
        };
        // Disabled until a version button is tapped, so the progress step is reached only after a
        // version has been stored.
        _next = new SelmerelButton(false)
        {
            TextColor = Colors.White,
            Text = "Next",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            IsEnabled = false,
        };
        var previousButton = new SelmerelButton(false)
        {
            TextColor = Colors.White,
            Text = "Previous",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };

        _latest.Clicked += VersionClickedHandler;
        _last.Clicked += VersionClickedHandler;
        _custom.Clicked += VersionClickedHandler;
        previousButton.Clicked += PreviousClickedHandler;
        _next.Clicked += NextClickedHandler;

        Grid.SetRow(_latest, 0);
        Grid.SetRow(_last, 1);
        Grid.SetRow(_custom, 2);
        Grid.SetColumnSpan(_latest, 2);
        Grid.SetColumnSpan(_last, 2);
        Grid.SetColumnSpan(_custom, 2);
        Grid.SetRow(previousButton, 3);
        Grid.SetColumn(previousButton, 0);
        Grid.SetRow(_next, 3);
        Grid.SetColumn(_next, 1);

        Children.Add(_latest);
        Children.Add(_last);
        Children.Add(_custom);
        Children.Add(previousButton);
        Children.Add(_next);
    }

    private void VersionClickedHandler(object sender, EventArgs e)
    {
        _next.IsEnabled = true;

        var info = Wizard.Data.Info;
        var versionButton = sender as SelmerelButton;
        // All three buttons are reset to gray before the tapped one turns accent-colored; in the
        // reverse order the reset would wipe out the highlight.
        _custom.BackgroundColor = _last.BackgroundColor = _latest.BackgroundColor = SelmerelColors.GrayColor;
        versionButton.BackgroundColor = SelmerelColors.AccentColor;

        // The sender decides which of the product's versions is stored; the debugger break is
        // reached only if this handler fires for some other button.
        if(sender == _latest)
            SelectVersion(info.Latest);
        else if(sender == _last)
            SelectVersion(info.Last);
        else if(sender == _custom)
            SelectVersion(info.Custom);
        else
            System.Diagnostics.Debugger.Break();
    }
    
    protected override void OnAppearing()
    {
        var info = Wizard.Data.Info;

        // A button is hidden when its version is null, and the ?. keeps the text from throwing in
        // that case, giving for example "Latest " on the hidden button.
        _latest.IsVisible = info.Latest != null;
        _latest.Text = $"Latest {info.Latest?.VersionStringUser}";

        _last.IsVisible = info.Last != null;
        _last.Text = $"Last {info.Last?.VersionStringUser}";

        _custom.IsVisible = info.Custom != null;
        _custom.Text = $"Custom {info.Custom?.VersionStringUser}";
    }

    private void SelectVersion(FirmwareVersion version)
    {
        Wizard.Data.VersionToInstall = version;
    }
    
    private void PreviousClickedHandler(object sender, EventArgs e)
    {
        Wizard.Step = UpdateWizardStep.Step5_Question5_OnlyVersionGroupsWithBulbs;
    }

    private void NextClickedHandler(object sender, EventArgs e)
    {
        Wizard.Step = UpdateWizardStep.Step7_Progress;
    }
}
