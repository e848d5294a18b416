/*
 * Hosts the update wizard: a title label sits above a content area that shows one step page at a
 * time, and the view holds the UpdateWizardData that every page reads and writes. Assigning Step
 * builds a new page, initialises it and swaps it in, so pages keep no state between visits and
 * only Data persists. On creation and on each Refresh, the wizard starts at step 1 if the bridge
 * is connected, or at the no-bridge page if not.
 */
namespace JaldaLin;

public class UpdateWizardView : Grid, IUpdatePage2Content
{
    private readonly SelmerelLabel _title;
    private readonly ContentView _content;

    private readonly UpdateWizardData _data;
    public UpdateWizardData Data => _data;

    public UpdateWizardView()
    {
        _data = new UpdateWizardData();

        RowDefinitions =
        [
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star }
        ];

        _title = new SelmerelLabel();
        Children.Add(_title);

        _content = new ContentView { VerticalOptions = LayoutOptions.Fill };
        this.Children_Add(_content, 0, 1);
        ValidateStep();
    }

    public UpdateWizardStep Step
    {
        set
        {
            // Init must come before Appearing because the OnAppearing overrides read Wizard.Data;
            // the page is shown only after both calls.
            UpdateWizardStepView v = CreateStepView(value);
            v.Init(this);
            v.Appearing();
            _content.Content = v;
            _title.Text = v.Title;
        }
    }

    private UpdateWizardStepView CreateStepView(UpdateWizardStep step)
    {
        // Steps without a case map to null.
        return step switch
        {
            UpdateWizardStep.Step_0 => new UpdateWizardStepView0(),
            UpdateWizardStep.Step1_Question1 => new UpdateWizardStepView1(),
            UpdateWizardStep.Step2_Question2 => new UpdateWizardStepView2(),
            UpdateWizardStep.Step3_Question3 => new UpdateWizardStepView3(),
            UpdateWizardStep.Step5_Question5_OnlyVersionGroupsWithBulbs =>
                new UpdateWizardStepView5(),
            UpdateWizardStep.Step6_Question5b_VersionToInstallSelect =>
                new UpdateWizardStepView6(),
            UpdateWizardStep.Step7_Progress =>
                new UpdateWizardStepView7(),
            UpdateWizardStep.Step8_Question6_Results =>
                new UpdateWizardStepView8(),
            _ => null,
        };
    }

    private void ValidateStep()
    {
        Step = BridgeData.Current.IsConnected ?
            UpdateWizardStep.Step1_Question1 : UpdateWizardStep.Step_0;
    }

    void IUpdatePage2Content.Refresh()
    {
        ValidateStep();
    }
}
