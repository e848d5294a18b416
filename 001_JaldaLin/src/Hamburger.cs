/*
 * Draws a three-line menu icon inside a grid, with a transparent button added on top to receive
 * taps and run the assigned command. Line thickness, line spacing, icon width and side margins are
 * all derived from the allocated height each time the size changes.
 */
using Microsoft.Maui.Controls.Shapes;
using System.Windows.Input;

namespace JaldaLin;

public class Hamburger : Grid
{
    public ICommand Command { set => _button.Command = value; }

    private readonly BoxView _line1;
    private readonly BoxView _line2;
    private readonly BoxView _line3;
    private readonly Button _button;
    private readonly string AnimatingName = "hamburger-animation";

    public Hamburger()
    {
        _line1 = CreateLine();
        _line2 = CreateLine();
        _line3 = CreateLine();

        // The button is added after the lines, so it sits above them. The lines are
        // input-transparent, so taps pass through to it.
        Children.Add(_line1);
        Children.Add(_line2);
        Children.Add(_line3);

        _button = new Button
        {
            BackgroundColor = Colors.Transparent,
            AutomationId = "hamburger_button",
        };

        VerticalOptions = LayoutOptions.Fill;

        Children.Add(_button);
    }

    /// <summary>
    /// A zero initial height keeps the lines invisible until `OnSizeAllocated` sizes them.
    /// </summary>
    private BoxView CreateLine() => new BoxView
    {
        Color = Colors.Silver,
        VerticalOptions = LayoutOptions.Center,
        InputTransparent = true,
        HeightRequest = 0,
    };

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);

        // For a height of 100: the outer lines shift by ±18.5, each line is 4 thick, the width
        // becomes 55 and each horizontal margin is (100 − 55) / 2 = 22.5.
        if (height > 0)
        {
            //layout lines
            _line1.TranslationY = -(GetTranslation());
            _line3.TranslationY = GetTranslation();

            var heigth = Height * 0.04f;
            _line1.HeightRequest = heigth;
            _line2.HeightRequest = heigth;
            _line3.HeightRequest = heigth;

            WidthRequest = Height * 0.55;
            Margin = new(((Height - WidthRequest) / 2), 0);
        }
    }

    private double GetTranslation() => Height * 0.185;

    #region Animation
    public void RunAnimation(bool makeCross)
    {
    }

    public bool IsAnimating()
    {
        return false;
    }

    private void SetLine1Rotation(double x) => _line1.Rotation = x;
    private void SetLine2Rotation(double x) => _line2.Rotation = x;
    private void SetLine3Rotation(double x) => _line3.Rotation = x;

    private void SetLine1Translation(double x) => _line1.TranslationY = x;
    private void SetLine3Translation(double x) => _line3.TranslationY = x;
    
    void EnableButton(double t, bool f)
    {
        _button.IsEnabled = true;
    }
    #endregion
}
