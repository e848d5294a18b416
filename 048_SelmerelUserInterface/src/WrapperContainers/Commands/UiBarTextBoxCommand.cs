/*
 * Text-box command that keeps a cached ControlValue in step with the toolkit wrapper's text value
 * in both directions, and relays the wrapper's Click and ControlValueChanged events. When code
 * sets ControlValue, the cache is updated and pushed into the wrapper only if the wrapper's value
 * differs. When the wrapper reports a change, the cache is refreshed from it before the event is
 * raised onward.
 */
using System;
using Selmerel.Core;
using Selmerel.UserInterface.Enums;
using Selmerel.UserInterface.EventHandlers;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.Interfaces.Collections;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.Containers;

namespace Selmerel.UserInterface.WrapperContainers.Commands;

public class UiBarTextBoxCommand : UiBarCommand, ISelmerelBarTextBoxCommand
{
    /// <summary>
    /// Starts empty; if the wrapper does not implement ITextBoxCommandControlValue, this cache is
    /// the only copy of the value.
    /// </summary>
    string _controlValue = string.Empty;

    public int Width
    {
        get => ((ISelmerelBarTextBoxCommand)Wrapper).Width;
        set => ((ISelmerelBarTextBoxCommand)Wrapper).Width = value;
    }

    public string ControlValue
    {
        get => _controlValue;
        set
        {
            _controlValue = value;

            if (Wrapper is ITextBoxCommandControlValue textBoxCommandControlValue)
            {
                var innerControlValue = textBoxCommandControlValue.GetTextBoxControlValue();
                if (innerControlValue != _controlValue)
                {
                    textBoxCommandControlValue.SetTextBoxControlValue(_controlValue);
                }
            }
        }
    }

    public UiBarTextBoxCommand(string category, string name, string text, int imageIndex = -1)
        : base(SelmerelCommandType.TextBox, category, name, text, imageIndex)
    {
        ((ISelmerelBarTextBoxCommand)Wrapper).Click += OnClick;
        ((ISelmerelBarTextBoxCommand)Wrapper).ControlValueChanged += OnControlValueChanged;
    }

    public UiBarTextBoxCommand(ICommand command)
        : base(SelmerelCommandType.TextBox, command)
    {
        ((ISelmerelBarTextBoxCommand)Wrapper).Click += OnClick;
        ((ISelmerelBarTextBoxCommand)Wrapper).ControlValueChanged += OnControlValueChanged;
    }

    public event EventHandler<SelmerelBarCommandLinkEventArgs> Click;
    public event EventHandler<EventArgs> ControlValueChanged;

    /// <summary>
    /// Example: the user types "abc" while the cache holds "", so SetInnerControlValue sees the
    /// difference and assigns "abc" through ControlValue. That setter then finds the wrapper
    /// already equal and writes nothing back, so the sync does not loop, and only then are
    /// subscribers notified.
    /// </summary>
    private void OnControlValueChanged(object sender, EventArgs e)
    {
        SetInnerControlValue();
        ControlValueChanged?.Invoke(sender, e);
    }

    private void SetInnerControlValue()
    {
        if (Wrapper is ITextBoxCommandControlValue textBoxCommandControlValue)
        {
            var innerControlValue = textBoxCommandControlValue.GetTextBoxControlValue();
            if (innerControlValue != _controlValue)
            {
                ControlValue = textBoxCommandControlValue.GetTextBoxControlValue();
            }
        }
    }

    private void OnClick(object sender, SelmerelBarCommandLinkEventArgs e)
    {
        Click?.Invoke(sender, e);
    }
}
