/*
 * A WPF status bar that holds two bordered text labels: an error or status message, and a cursor
 * position readout. The constructor builds both labels right after InitializeComponent, adding the
 * message label first and the position label second. The editor writes to the position label
 * through UpdateEditorPosition for text documents or UpdateBinaryPosition for byte offsets. Both
 * methods overwrite the same label.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for EditorStatusBarWPF.xaml
    /// </summary>
    public partial class EditorStatusBarWPF : StatusBar
    {
        /// <summary>
        /// These constants become the Name of each generated TextBlock, not its displayed text.
        /// </summary>
        const string commandCursorPositionLabel = "CommandCursorPosition";
        const string messageLabel = "Message";

        public EditorStatusBarWPF()
        {
            InitializeComponent();

            BuildStatusStrip();
        }


        #region properties

        [Browsable(false)]
        public TextBlock Message { get; private set; }

        public TextBlock CommandCursorPosition { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each call appends two more bordered labels to Items and repoints Message and
        /// CommandCursorPosition at the new ones.
        /// </summary>
        public void BuildStatusStrip()
        {
            Message = BuildLabel(messageLabel, Localizable.Strings.ErrorOrStatusMessage);
            CommandCursorPosition = BuildLabel(commandCursorPositionLabel,
                Selmerel.Localization.Localizable.Strings.CurrentLineAndColumnPositionInCommandPanel);
        }

        /// <summary>
        /// The progress bar starts collapsed, so it takes no space in the bar until it is shown.
        /// </summary>
        StatusBarProgressBar BuidProgressBar() => new StatusBarProgressBar { Visibility = Visibility.Collapsed };

        /// <summary>
        /// Wraps the TextBlock in a Border with a thin top and left edge. The border goes into
        /// Items, but the inner TextBlock is returned so callers can set Text directly.
        /// </summary>
        public TextBlock BuildLabel(string name, string toolTip)
        {
            TextBlock label = new TextBlock();
            Border border = new Border();

            border.BorderThickness = new Thickness(0.5, 0.5, 0, 0);
            border.BorderBrush = Brushes.Black;
            border.Child = label;
            border.Padding = new Thickness(1.5, 1, 1, 1);

            label.Name = name;
            label.ToolTip = toolTip;
            Items.Add(border);

            return label;
        }

        /// <summary>
        /// The monitoring label is only created and configured here. It is not added to Items, so
        /// the caller must place it.
        /// </summary>
        public StatusLabelMonitoring BuildMonitoringLabel(string name, string toolTip,
        MonitoringInfoType infoType)
        {
            var label = new StatusLabelMonitoring
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                ToolTip = toolTip,
                MonitoringInfoType = infoType
            };

            return label;
        }

        #endregion

        internal void UpdateEditorPosition(int line, int character)
        {
            CommandCursorPosition.Text = string.Format(Localizable.Strings.LnP0ColP1, line + 1, character + 1);
        }

        internal void UpdateBinaryPosition(long offset, bool isHex = true)
        {
            // With isHex, offset 255 is shown as "Offset 0x000000ff", padded to eight hex digits.
            // The tooltip always shows the decimal value, "255 Decimal".
            CommandCursorPosition.Text = isHex
                ? $"{"Offset"} 0x{offset:x8}"
                : $"{"Offset"} {offset}";
            CommandCursorPosition.ToolTip = new ToolTip { Content = $"{offset} {"Decimal"}" };
        }
    }
}
