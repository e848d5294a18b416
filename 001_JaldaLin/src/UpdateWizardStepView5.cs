/*
 * Fifth wizard page: for the product chosen on step 3, it lists how many lights run each firmware
 * build. Previous goes back to step 3 and Next goes on to step 6. The list is rebuilt in
 * OnAppearing from Wizard.Data.Info, which must be set by then.
 */
using System.Linq;
using System;

namespace JaldaLin;

public class UpdateWizardStepView5 : UpdateWizardStepView
{
    private readonly CollectionView _list;

	public UpdateWizardStepView5()
    {
        Title = "STEP5. Currently these firmware versions are installed on your lights:";

		RowDefinitions =
        [
            new RowDefinition { Height = GridLength.Star },
            new RowDefinition { Height = GridLength.Auto },
        ];

		ColumnDefinitions =
        [
            new ColumnDefinition { Width = GridLength.Star },
            new ColumnDefinition { Width = GridLength.Star },
        ];

        _list = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 },
            ItemTemplate = new DataTemplate(typeof(ProductInfoVersionGroupTemplate))
        };

		var next = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Next",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };
        var previous = new SelmerelButton
        {
            TextColor = Colors.White,
            Text = "Previous",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };
        previous.Clicked += PreviousClickedHandler;
        next.Clicked += NextClickedHandler;

        Grid.SetRow(_list, 0);
        Grid.SetColumnSpan(_list, 2);

        Grid.SetRow(previous, 1);
        Grid.SetColumn(previous, 0);

        Grid.SetRow(next, 1);
        Grid.SetColumn(next, 1);


        Children.Add(_list);
        Children.Add(previous);
        Children.Add(next);
	}

	private void PreviousClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step3_Question3;
	}

    private void NextClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step6_Question5b_VersionToInstallSelect;
	}

    protected override void OnAppearing()
    {
        var info = Wizard.Data.Info;

        // Lights that match both the ProdId and the HwRev of the chosen product are grouped by
        // build number, giving one row per build with its count. For example, three lights on
        // build 100 and two on build 120 give two rows, with counts 3 and 2.
        var versions =
        DataService.Instance.FindLights(l => l.ProdId == info.Key.ProdId && l.HwRev == info.Key.HwRev)
            .GroupBy(l => l.FirmwareVersionBuildNumber)
            .Select(group => new ProductInfoVersionGroup(info.Key, group.Count(), group.Key));

        // The LINQ query is deferred, so it runs when the list enumerates it, not at this
        // assignment.
        _list.ItemsSource = versions;
	}
}
