using System;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.Commands;

namespace Selmerel.UserInterface.WPFWrappers.Commands
{
    /// <summary>
    /// WPFBarTextBoxCommand
    /// </summary>
    public class WPFBarTextBoxCommand : WPFBarCommand, ISelmerelBarTextBoxCommand, ITextBoxCommandControlValue
    {
        /// <summary>
        /// When this target is set, ControlValue and Width are forwarded to it. Until then, they
        /// are buffered in the fields below.
        /// </summary>
        private ISelmerelBarTextBoxCommand _barTextBoxCommand;
        private string _controlValue;
        /// <summary>
        /// These flags record that a value was set before a target existed, so that only explicitly
        /// set values are replayed later.
        /// </summary>
        private bool _initControlValue;

        private int _width;
        private bool _initWidth;

        /// <summary>
        /// WPFBarTextBoxCommand Constructor
        /// </summary>
        /// <param name="command">ICommand</param>
        public WPFBarTextBoxCommand(ICommand command) : base(command)
        {
            // The command must implement ISelmerelBarTextBoxCommand, or the cast throws. Any value
            // buffered before this point is pushed to it.
            SetBarTextBoxCommand((ISelmerelBarTextBoxCommand)command);
        }

        /// <summary>
        /// WPFBarTextBoxCommand constructor
        /// </summary>
        /// <param name="category">string</param>
        /// <param name="name">string</param>
        /// <param name="text">string</param>
        /// <param name="enabled">bool</param>
        public WPFBarTextBoxCommand(string category, string name, string text, bool enabled = true)
            : base(category, name, text, enabled)
        {

        }


        /// <summary>
        /// WPFBarTextBoxCommand constructor
        /// </summary>
        /// <param name="command">WPFBarPopupButtonCommand</param>
        public WPFBarTextBoxCommand(WPFBarPopupButtonCommand command)
            : base(command.Category, command.Name, command.MenuItemText, true)
        {

        }


        /// <summary>
        /// SetBarTextBoxCommand
        /// </summary>
        /// <param name="command">ISelmerelBarTextBoxCommand</param>
        public void SetBarTextBoxCommand(ISelmerelBarTextBoxCommand command)
        {
            _barTextBoxCommand = command;
            // Replaying only values that were set explicitly keeps the target's own defaults from
            // being overwritten with null or zero.
            if (_initControlValue)
            {
                // The new target must not be null when a value has been buffered, or this throws.
                _barTextBoxCommand.ControlValue = _controlValue;
            }
            if (_initWidth)
            {
                _barTextBoxCommand.Width = _width;
            }
        }

        /// <summary>
        /// GetTextBoxControlValue
        /// </summary>
        public string GetTextBoxControlValue()
        {
            return ControlValue;
        }

        /// <summary>
        /// SetTextBoxControlValue
        /// </summary>
        /// <param name="textValue">string textValue</param>
        public void SetTextBoxControlValue(string textValue)
        {
            ControlValue = textValue;
            // The change event is raised even when the value is unchanged.
            RaiseControlValueChanged();
        }

        /// <summary>
        /// EventHandler ControlValueChanged
        /// </summary>
        public event EventHandler<EventArgs> ControlValueChanged;

        /// <summary>
        /// Raises the ControlValueChanged event.
        /// </summary>
        /// <param name="text">string text</param>
        public void RaiseTextChanged(string text)
        {
            ControlValue = text;
            RaiseControlValueChanged();
        }

        /// <summary>
        /// Raises the ControlValueChanged event.
        /// </summary>
        private void RaiseControlValueChanged()
        {
            ControlValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// HandleEnterKey
        /// </summary>
        /// <param name="e">KeyEventArgs e</param>
        public virtual void HandleEnterKey(System.Windows.Input.KeyEventArgs e)
        {
        }

        /// <summary>
        /// ControlValue
        /// </summary>
        public string ControlValue
        {
            get
            {
                // Reads come from the target when one is set, so the local field can be stale.
                return _barTextBoxCommand != null ? _barTextBoxCommand.ControlValue : _controlValue;
            }
            set
            {
                if (_barTextBoxCommand != null)
                {
                    _barTextBoxCommand.ControlValue = value;
                }
                // The value is stored locally too, so a later SetBarTextBoxCommand call replays
                // the latest value.
                _controlValue = value;
                _initControlValue = true;
            }
        }

        /// <summary>
        /// Width
        /// </summary>
        public int Width
        {
            get
            {
                // Before a target is set and before any assignment, this returns 0.
                return _barTextBoxCommand != null ? _barTextBoxCommand.Width : _width;
            }
            set
            {
                if (_barTextBoxCommand != null)
                {
                    _barTextBoxCommand.Width = value;
                }
                _width = value;
                _initWidth = true;
            }
        }
    }
}
