
/*
 * Shows a progress popup while the paired lights are moved to a new radio pin. On appearing it
 * stops the current transmit, sends the move command with the pin given to the constructor, and
 * animates the bar for 6000 ms before closing itself. The popup has no buttons, so awaiting it
 * amounts to waiting for the animation.
 */
namespace JaldaLin;

public class RadioPinMoveLightsPopup : SelmerelPopup
{
    private static readonly string PROGRESS_ANIMATION_KEY = "RadioPinMoveLightsPopupAnimation";

    private readonly ProgressBar _progress;
    private readonly int _pin;
    
    public RadioPinMoveLightsPopup(int pin)
    {
        _pin = pin;
        
        Title = Localization.Current.general_jaldalin;

        StackLayout stackLayout = new StackLayout
        {
            Padding = 10,
            Spacing = 0
        };

        var label = new SelmerelLabel
        {
            LineBreakMode = LineBreakMode.WordWrap,
            HorizontalTextAlignment = TextAlignment.Center,
            Text = "Moving your lights over, please wait.."
        };
        stackLayout.Children.Add(label);
        
        _progress = new ProgressBar
        {
            Opacity         = 1,
            Margin          = new Thickness(0, 15, 0, 0)
        };
        stackLayout.Children.Add(_progress);

        Content = stackLayout;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        // stop current transmit, don't stop ack receiver
        CoreService.Current.StopTransmit();
        
        BoxCommand command = new BoxCommand{IsNoTargetCommand = true};
        // This is the new pin passed in by RadioPinHelper, not the pin currently stored in the
        // prefs.
        command.AddParam(BoxCommandParam.RADIOPIN_MOVE_LIGHTS_2009, _pin);
        CoreService.Current.SendCommand(command);

        // The animation drives Progress from 0 to 1 over 6000 ms, with a 16 ms rate argument, and
        // closes the popup when it finishes.
        this.Animate(PROGRESS_ANIMATION_KEY, t =>
        {
            _progress.Progress = t;
        }, 
        16, 6000, null, 
        (d, b) => AnimationFinished());
    }

    private void AnimationFinished()
    {
        // No PopupResult is set here; the caller ignores the result.
        SelmerelNavigation.Current.ClosePopup(this);
    }
}
