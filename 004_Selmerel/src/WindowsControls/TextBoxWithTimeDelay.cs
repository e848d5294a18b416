using System;
using System.ComponentModel;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace Selmerel.WindowsControls
{
    /// <summary>
    ///     Represents a standard text box with added functionality for delayed text changed event that
    ///     uses a timer to delay the intiation of the event firing.
    /// </summary>
    /// <remarks>
    ///     The class uses a System.Windows.Forms.Timer to account for a delay between when the user
    ///     entered in a text character and when the event processing occcurs (the DelayedTextChanged event).
    /// </remarks>
    public class TextBoxWithTimeDelay : TextBox
    {
        private readonly Timer _Timer;

        /// <summary>
        /// Quiet time in milliseconds needed before typing counts as finished.
        /// </summary>
        private int _MinimumWaitAfterLastKeystroke = 500;

        /// <summary>
        /// Tick period in milliseconds; it also sets how late a pause can be noticed. With 200 and
        /// 500, the event fires about 600 ms after the last keystroke.
        /// </summary>
        private int _TimerInterval = 200;
        private bool _Editing;
        public DateTime _LastChange;
        private IContainer components;

        /// <summary>
        ///     Constructs an instance of the timer text box.
        /// </summary>
        public TextBoxWithTimeDelay()
        {
            InitializeComponent();

            _Timer = new Timer();
            _Timer.Interval = TimerInterval;
            _Timer.Enabled = false;

            TextChanged += TextBoxWithTimeDelay_TextChanged;
        }

        /// <summary>
        ///    The update interval of the underlying timer in miliseconds.
        /// </summary>
        public int TimerInterval
        {
            get { return _TimerInterval; }
            set
            {
                _TimerInterval = value;
                // Intervals of zero or less are kept in the field but never passed to the timer,
                // so it keeps its previous interval.
                if (_Timer != null && value > 0)
                    _Timer.Interval = value;
            }
        }

        /// <summary>
        ///    The time in miliseconds of how much time must elapse since the last time that the user has
        ///    typed in a key before the DelayedTextChanged event is fired.
        /// </summary>
        public int MinimumWaitAfterLastKeystroke
        {
            get { return _MinimumWaitAfterLastKeystroke; }
            set { _MinimumWaitAfterLastKeystroke = value; }
        }
        #region Editing Members

        /// <summary>
        ///     Gets or sets whether or not the user is currently typing into the text box.
        /// </summary>
        private bool Editing
        {
            get { return _Editing; }
            set
            {
                _Editing = value;

                if (_Editing)
                {
                    _LastChange = DateTime.Now;
                    // The handler is attached on entering editing and detached on leaving, so each
                    // burst of typing has one attachment.
                    _Timer.Tick += _Timer_Tick;
                    _Timer.Enabled = true;
                    _Timer.Start();

                    // Raised once per burst, on the first text change after the last
                    // DelayedTextChanged.
                    StartTyping?.Invoke(this, new EventArgs());
                }
                else
                {
                    _Timer.Stop();
                    _Timer.Enabled = false;
                    _Timer.Tick -= _Timer_Tick;
                    // Raised after the timer has stopped, so a handler that changes Text starts a
                    // new editing burst.
                    DelayedTextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Event Handlers

        private void TextBoxWithTimeDelay_TextChanged(object sender, EventArgs e)
        {
            // Checking first avoids re-attaching the tick handler and raising StartTyping again on
            // every keystroke.
            if (!Editing) Editing = true;
            _LastChange = DateTime.Now;
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            // Each tick only compares the time; the timer keeps running until a full quiet period
            // has passed.
            if ((DateTime.Now - _LastChange).TotalMilliseconds >= MinimumWaitAfterLastKeystroke)
                Editing = false;
        }

        #endregion

        #region Events

        public event EventHandler DelayedTextChanged;

        public event EventHandler StartTyping;

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        }

        #endregion
    }
}
