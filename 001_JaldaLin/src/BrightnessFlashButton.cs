/*
 * Square press button whose accent border is the grid background showing around an inner box with
 * a margin of 1. It lights up while held and reports the press state through Touched. A
 * TouchEffect feeds press, release and cancel into OnTouched, which recolors the box and raises
 * Touched with true or false.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin 
{
    public class BrightnessFlashButton : Grid
    {
        private readonly BoxView _box;

        public event Action<bool>? Touched;

        public BrightnessFlashButton()
        {
            BackgroundColor = SelmerelColors.AccentColor;
            _box = new BoxView
            {
                BackgroundColor = SelmerelColors.DarkGrayColor,
                Margin = 1,
                InputTransparent = true
            };
            Children.Add(_box);

            var touchEffect = new TouchEffect(false);
            Effects.Add(touchEffect);
            touchEffect.TouchAction += TouchActionHandler;
        }

        private void TouchActionHandler(object? sender, TouchActionEventArgs args) 
        {
            switch (args.Type)
            {
                case TouchActionType.Pressed:
                    OnTouched(true);
                    break;
                case TouchActionType.Released:
                // A cancelled touch also ends the press, so listeners get false just as after a
                // normal release.
                case TouchActionType.Cancelled:
                    OnTouched(false);
                    break;
                default:
                    break;
            }
        }

        private void OnTouched(bool pressed) 
        {
            _box.BackgroundColor = pressed ? SelmerelColors.AccentColor : SelmerelColors.DarkGrayColor;
            Touched?.Invoke(pressed);
        }
    }
}
