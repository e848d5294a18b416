/*
 * A text box that turns bursts of typing into two events: StartTyping on the first change after a
 * pause, and DelayedTextChanged once no change has happened for MinimumWaitAfterLastKeystroke
 * milliseconds. The Editing setter starts or stops a DispatcherTimer and raises the matching
 * event, and each text change in between pushes back the deadline.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Selmerel.BaseControls.TextBox_With_Time_Delay
{
    /// <summary>
    /// Interaction logic for TextBoxWithTimeDelayWPF.xaml
    /// </summary>
    public partial class TextBoxWithTimeDelayWPF : TextBox
    {
        #region [ Editing ]

        private bool _Editing;
        private readonly DispatcherTimer _Timer;
        public DateTime _LastChange;

        private bool Editing
        {
            get
            {
                return _Editing;
            }
            set
            {
                _Editing = value;
                // The tick handler is attached on each start and removed on each stop, so exactly
                // one subscription exists while editing is in progress.
                if (_Editing)
                {
                    _LastChange = DateTime.Now;
                    _Timer.Tick += _Timer_Tick;
                    _Timer.IsEnabled = true;
                    _Timer.Start();
                    StartTyping?.Invoke(this, new EventArgs());
                }
                else
                {
                    _Timer.Stop();
                    _Timer.IsEnabled = false;
                    _Timer.Tick -= _Timer_Tick;
                    DelayedTextChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        void TextBoxWithTimeDelay_TextChanged(object sender, EventArgs e)
        {
            if (!Editing)
            {
                Editing = true;
            }
            else
            {
                // Later changes only move the timestamp forward, and the timer keeps running.
                _LastChange = DateTime.Now;
            }
        }

        /// <summary>
        /// On the Tick event see if the interval has passed and trigger a Changed event
        /// </summary>
        private void _Timer_Tick(object sender, EventArgs e)
        {
            // Checked once every TimerInterval. With intervals of 200 and 500 and keystrokes at 0,
            // 100 and 300 ms, the ticks at 200, 400 and 600 see 100 to 300 ms elapsed, and the
            // tick at 800 sees 500 and fires.
            if ((DateTime.Now - _LastChange).TotalMilliseconds >= MinimumWaitAfterLastKeystroke)
            {
                Editing = false;
            }
        }

        #endregion

        public event EventHandler DelayedTextChanged;
        public event EventHandler StartTyping;
        public int TimerInterval { get; set; } = 200;
        /// <summary>
        /// Default value of the wait time after the last keystroke
        /// </summary>
        public int MinimumWaitAfterLastKeystroke { get; set; } = 500;

        public TextBoxWithTimeDelayWPF()
        {
            InitializeComponent();
            
            _Timer = new DispatcherTimer();
            // The interval is read once here, before any object initializer runs, so changing
            // TimerInterval afterwards does not affect this timer.
            _Timer.Interval = TimeSpan.FromMilliseconds(TimerInterval);
            _Timer.IsEnabled = false;
            TextChanged += TextBoxWithTimeDelay_TextChanged;
            
        }
    }
}
