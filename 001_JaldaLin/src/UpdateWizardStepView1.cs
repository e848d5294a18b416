/*
 * First wizard page: three radio buttons choose the update type, and Next moves to step 2.
 * Clicking a button writes its type into the wizard's shared data and then redraws all three
 * buttons from that data. The selection shown therefore comes from Wizard.Data.Type, not from the
 * buttons' own state, and OnAppearing does the same redraw when the page is shown.
 */
using System;

namespace JaldaLin;

public class UpdateWizardStepView1 : UpdateWizardStepView
{
    private readonly RadioButton _button1;
    private readonly RadioButton _button2;
    private readonly RadioButton _button3;

    public UpdateWizardStepView1()
    {
        Title = "STEP1. What process fits you best?";

        RowDefinitions =
        [
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = GridLength.Star },
        ];

        // Selected here is only the look before OnAppearing runs; UpdateButtons then replaces it
        // with the stored type.
        _button1 = new RadioButton
        {
            State = RadioButtonState.Selected,
            Title = "Update silently in the background and install on the next reboot/powercycle."
        };
        _button2 = new RadioButton
        {
			Title = "Allow the lights to give visual feedback during the process and install the update immediately. This may be bright and distracting, but good if you need to update many lights right now."
        };
        _button3 = new RadioButton
        {
            Title = "Install the update immediately."
        };
        var userContinue = new SelmerelButton
        {
            Text = "Next",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
			CommandParameter = UpdateType.NormalProcess

		};
        // Each lambda ties its button to one UpdateType; clicks arrive only after Init, so Wizard
        // is set by then.
        _button1.Clicked += (a, b) => UpdateData(UpdateType.NormalProcess);
        _button2.Clicked += (a, b) => UpdateData(UpdateType.NewProcessWithVisualFeedback);
        _button3.Clicked += (a, b) => UpdateData(UpdateType.NewProcessWithoutVisualFeedback);
		userContinue.Clicked += NextClickedHandler;

        Grid.SetRow(_button2, 1);
        Grid.SetRow(_button3, 2);
        Grid.SetRow(userContinue, 3);

        Children.Add(_button1);
        Children.Add(_button2);
        Children.Add(_button3);
        Children.Add(userContinue);
    }

    protected override void OnAppearing()
    {
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        UpdateButton(_button1, UpdateType.NormalProcess);
        UpdateButton(_button2, UpdateType.NewProcessWithVisualFeedback);
        UpdateButton(_button3, UpdateType.NewProcessWithoutVisualFeedback);
    }

    private void UpdateButton(RadioButton button, UpdateType type)
    {
        // A button is selected exactly when its type equals the stored one, so at most one of the
        // three is selected; a stored NormalProcess selects only the first button.
        button.State = type == Wizard.Data.Type ? RadioButtonState.Selected : RadioButtonState.Unselected;
    }

    private void UpdateData(UpdateType type)
    {
        Wizard.Data.Type = type;
        UpdateButtons();
    }

    private void NextClickedHandler(object sender, EventArgs e)
	{
		Wizard.Step = UpdateWizardStep.Step2_Question2;
	}
}
