/*
 * Seventh wizard page: a progress bar is filled by a 6-second animation registered on this page
 * under a fixed key, and a Stop button cancels it by that key. When the animation runs to its end,
 * the wizard moves to the results step; when it is stopped, the wizard stays here.
 */
namespace JaldaLin;

public class UpdateWizardStepView7 : UpdateWizardStepView
{
    private static readonly string PROGRESS_ANIMATION_KEY = "UpdateWizardStepView7ProgressAnimation";
    public UpdateWizardStepView7()
    {
        Title = "STEP7. <showing progress bar, explaining whats going on and the different colors seen on the lights>";

        RowDefinitions = new RowDefinitionCollection
        {
            new() { Height = GridLength.Star },
            new() { Height = GridLength.Auto }
        };
        
        var progress = new ProgressBar
        {
            ProgressColor = SelmerelColors.AccentColor,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            Progress = 0.5
        };
        
        var stopButton = new SelmerelButton(false)
        {
            TextColor = Colors.White,
            Text = "Stop",
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill
        };

        stopButton.Clicked += (_, _) =>
        {
            // Cancelling the progress animation, which is registered on this view.
            this.AbortAnimation(PROGRESS_ANIMATION_KEY);
        };

        Grid.SetRow(stopButton, 1);

        Children.Add(progress);
        Children.Add(stopButton);

        // The callback receives t from 0 to 1 over 6000 ms, which replaces the initial 0.5. The
        // finished flag b is true when the animation was aborted, so only an uncancelled run calls
        // ProgressFinished.
        this.Animate(PROGRESS_ANIMATION_KEY, t => progress.Progress = t, length: 6000U,
            finished: (a, b) => { if (!b) ProgressFinished(); });
    }

    private void ProgressFinished()
    {
        Wizard.Step = UpdateWizardStep.Step8_Question6_Results;
    }
}
