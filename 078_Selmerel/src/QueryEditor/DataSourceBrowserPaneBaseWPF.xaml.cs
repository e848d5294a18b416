/*
 * A WPF user control for one collapsible pane. It exposes IsExpanded, Text and ScriptLabel as
 * change-notifying properties for bindings. It passes user actions outward through events:
 * toggling the header raises Click, and clicking the tile raises RaiseEventOnTileSelected with the
 * current Text, then takes keyboard focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls.ImageList;
using Selmerel.Core;
using Selmerel.BaseControls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Interaction logic for DataSourceBrowserPaneBaseWPF.xaml
    /// </summary>
    public partial class DataSourceBrowserPaneBaseWPF : BaseUserControlWPF, INotifyPropertyChanged
    {
        private bool isExpanded;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; OnPropertyChanged(); }
        }

        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; OnPropertyChanged(); }
        }

        private string scriptLabel;
        public string ScriptLabel
        {
            get { return scriptLabel; }
            set { scriptLabel = value; OnPropertyChanged(); }
        }
        public DataSourceBrowserPaneBaseWPF()
        {
            InitializeComponent();
        }
        public int Index { get; set; }
        public delegate void ButtonClicked(string name);
        public event ButtonClicked RaiseEventOnTileSelected;
        public event ButtonClicked RaiseEventOnCollapseTile;
        public event EventHandler Click;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling setter's name, so each setter
        /// raises PropertyChanged for its own property. The null-conditional call skips raising
        /// when nothing has subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raised on mouse-up over the header toggle; Click is invoked only if someone has
        /// subscribed.
        /// </summary>
        private void OnExpandedChanged(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(sender, e);
        }

        /// <summary>
        /// Public so it can be attached as a handler from outside. Subscribers receive the pane's
        /// Text, not the sender, and focus moves to the pane only after they have run.
        /// </summary>
        public void ToolboxTile_Click(object sender, EventArgs e)
        {
            RaiseEventOnTileSelected?.Invoke(Text);
            Focus();
        }
    }
}
