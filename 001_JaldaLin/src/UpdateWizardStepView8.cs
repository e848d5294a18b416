/*
 * Eighth wizard page: shows the results as a list of how many lights of the chosen product run
 * each firmware build, rebuilt from Wizard.Data.Info each time the page appears. Restart goes back
 * to the progress step, which builds a new progress page and so runs its animation again. Done
 * returns to step 1.
 */
namespace JaldaLin;

public class UpdateWizardStepView8 : UpdateWizardStepView
{
    readonly CollectionView _list;

    public UpdateWizardStepView8()
    {
        Title = "STEP8. <explanation that it is finished now>";

        RowDefinitions = new RowDefinitionCollection
        {
            new() { Height = GridLength.Star },
            new() { Height = GridLength.Auto },
        };

        ColumnDefinitions = new ColumnDefinitionCollection
        {
            new() { Width = GridLength.Star },
            new() { Width = GridLength.Star },
        };

        _list = new CollectionView
        {
            ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                ItemSpacing = 1,
            },
            ItemTemplate = new DataTemplate(typeof(ProductInfoVersionGroupTemplate))
        };

        var doneButton = new SelmerelButton(false)
        {
            TextColor = Colors.White,
            Text = "Done",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };
        var restartButton = new SelmerelButton(false)
        {
            TextColor = Colors.White,
            Text = "Restart",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };
        doneButton.Clicked += DoneClickedHandler;
        restartButton.Clicked += RestartClickedHandler;

        Grid.SetRow(_list, 0);
        Grid.SetColumnSpan(_list, 2);
        // Restart sits in the left column and Done in the right, each taking half the width.
        Grid.SetRow(restartButton, 1);
        Grid.SetColumn(restartButton, 0);
        Grid.SetRow(doneButton, 1);
        Grid.SetColumn(doneButton, 1);

        Children.Add(_list);
        Children.Add(restartButton);
        Children.Add(doneButton);
    }

    protected override void OnAppearing()
    {
        var info = Wizard.Data.Info;
        // Same grouping as step 5, in query syntax: lights that share the chosen ProdId and HwRev
        // form one group per FirmwareVersionBuildNumber, each with its count. For example, four
        // lights all on build 130 give one row with count 4.
        var groups = from l in DataService.Instance.FindLights(l =>
                            l.ProdId == info.Key.ProdId && l.HwRev == info.Key.HwRev)
                     group l by l.FirmwareVersionBuildNumber
                     into g
                     select new ProductInfoVersionGroup(info.Key, g.Count(), g.Key);
        _list.ItemsSource = groups;
    }
    
    private void RestartClickedHandler(object sender, EventArgs e)
    {
        Wizard.Step = UpdateWizardStep.Step7_Progress;
    }

    private void DoneClickedHandler(object sender, EventArgs e)
    {
        Wizard.Step = UpdateWizardStep.Step1_Question1;
    }
}
