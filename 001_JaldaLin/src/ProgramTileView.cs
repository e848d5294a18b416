/*
 * Draws one program tile: an effect icon filling the tile, a header strip for hints and latch
 * status, and a thin progress bar along the bottom. A caller drives the touch sequence through
 * OnTouchDown, LongPressHandler, OnTouchUp and Latch or UnLatch. OnTouchUp fades the header and
 * shrinks the bar over the program's flash time. RenderItem syncs texts, latch state and fade
 * length from the bound IProgram, and the latch flag itself lives on the program, not on the view.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

// ReSharper disable AsyncVoidMethod
// ReSharper disable FieldCanBeMadeReadOnly.Local

namespace JaldaLin;

public class ProgramTileView : TileView
{
    /// <summary>
    /// This is the fade length in milliseconds. RenderItem sets it to the program's Flash when that
    /// is positive and otherwise to 1000, so Flash 250 gives a 250 ms fade and Flash 0 gives 1000.
    /// </summary>
    uint _fadeOutAnimationLength = 1000;

    readonly SkiaEffectIcon _icon;

    readonly Label _header;

    readonly BoxView _progress;

    const string FadeOutAnimationKey = "label_fade_out";

    public IProgram? Program => TileItem as IProgram;

    /// <summary>
    /// Stays true while the fade started by OnTouchUp is still running on the header.
    /// </summary>
    public bool IsAnimationRunning => _header.AnimationIsRunning(FadeOutAnimationKey);

    public bool IsFlash => Program?.IsFlash ?? false;

    /// <summary>
    /// Reads and writes go to the bound program. Without a program, the getter returns false and
    /// writes are dropped.
    /// </summary>
    public bool IsLatched
    {
        get => this.Program?.IsLatched ?? false;
        set
        {
            if (this.Program != null)
            {
                this.Program.IsLatched = value;
            }
        }
    }

    public bool WasLatched { get; set; }

    public override bool AddMode
    {
        get => _icon.AddMode;
        set => _icon.AddMode = value;
    }

    public ProgramTileView()
    {
        _icon = new SkiaEffectIcon()
        {
            InputTransparent = true,
            WithTitle = true,
            BorderSize = SelmerelSizes.EffectRendererBorder,
            VerticalOptions = LayoutOptions.Fill,
            HorizontalOptions = LayoutOptions.Fill,
        };

        this.Children.Add(_icon);

        Grid.SetRowSpan(_icon, 2);

        _header = new SelmerelLabel()
        {
            VerticalOptions = LayoutOptions.Start,
            BackgroundColor = global::Microsoft.Maui.Graphics.Color.FromUint(0xD0FFFFFF),
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            Opacity = 0,
        };

        this.Children.Add(_header);

        // AnchorX 0 pins scaling to the left edge, so as the fade shrinks ScaleX the bar retracts
        // toward the left.
        _progress = new BoxView
        {
            Opacity = 0,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End,
            HeightRequest = 3,
            Color = SelmerelColors.AccentColor,
            AnchorX = 0d,
        };

        this.Children.Add(_progress);
    }

    public void OnTouchDown()
    {
        // Stops any fade still running from a previous release, so the hint reappears fully opaque
        // instead of continuing to fade out.
        this.CancelFadeOutAnimation();

        _header.Text = Localization.Current.program_tile_hold_to_flash;
        _header.Opacity = 1;
    }

    public void OnTouchUp()
    {
        _header.Text = Localization.Current.program_tile_hold_to_flash;

        _progress.Opacity = 1;
        _progress.TranslationX = 0;

        // x runs from 0 to 1 over the fade length, so header opacity and bar width drop from full
        // to nothing together. The finished callback then hides the bar.
        new Animation(x =>
        {
            _header.Opacity = 1 - x;
            _progress.ScaleX = 1 - x;
        }).Commit(
            _header,
            FadeOutAnimationKey,
            length: _fadeOutAnimationLength,
            finished: (_, _) =>
            {
                _progress.Opacity = 0;
            });
    }

    public void LongPressHandler()
    {
        _header.Text = this.Program?.FunctionType == ProgramFunction.TapSync
            ? Localization.Current.program_tile_swipe_to_change_speed
            : Localization.Current.program_tile_swipe_to_latch;
    }

    public void CancelFadeOutAnimation()
    {
        _header.AbortAnimation(FadeOutAnimationKey);
        _header.Opacity = 0;
        _progress.Opacity = 0;
    }

    public void Latch()
    {
        this.IsLatched = true;
        _header.Text = Localization.Current.program_tile_latched;
    }

    public void UnLatch()
    {
        _header.Text = string.Empty;
        _header.Opacity = 0;
        this.IsLatched = false;
        this.WasLatched = false;
    }

    public void UpdateTexts()
    {
        if (this.Program?.FunctionType == ProgramFunction.TapSync)
        {
            // The function name is split on newlines: the title takes the first line and the
            // subtitle takes the second.
            var text = this.Program.GetFunctionName().Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
            _icon.TitleText = text[0];
            _icon.SubTitleText = text[1];
        }
        else if (this.Program?.FunctionType == ProgramFunction.Program ||
                 this.Program?.FunctionType == ProgramFunction.Scene)
        {
            _icon.SubTitleText = string.Empty;
            _icon.TitleText = Localization.Localize(this.Program!.Name);
        }
        else
        {
            _icon.SubTitleText = string.Empty;
            _icon.TitleText = this.Program?.GetFunctionName() ?? string.Empty;
        }
    }

    public override void RenderItem()
    {
        if (this.Program != null)
        {
            // Keeps the current header text unless the program is latched, in which case the
            // latched label is shown at full opacity.
            _header.Text = IsLatched ? Localization.Current.program_tile_latched : _header.Text;
            _header.Opacity = IsLatched ? 1 : 0;
        }

        if (this.Program == null)
        {
            // With no program, only the icon is redrawn, and the texts and latch state are left as
            // they were.
            _icon.ReDraw();
            return;
        }

        this.UpdateTexts();

        // Non-flash programs cannot stay latched, so UnLatch clears the header and both latch
        // flags.
        if (!IsFlash)
        {
            this.UnLatch();
        }

        _fadeOutAnimationLength = (uint)(this.Program.Flash > 0 ? this.Program.Flash : 1000);

        _icon.RenderFromProgram(Program, true);
    }

    public override void Reset()
    {
        _icon.ResetProgram();
    }
}
