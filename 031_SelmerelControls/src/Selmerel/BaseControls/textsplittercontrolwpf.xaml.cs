/*
 * Lets the user pick a text splitter type and token length for an item implementing
 * IHasSplitterInfo, writing each choice straight into that item. currentInstance falls back to
 * Action when no instance has been set. RefreshView loads the enum values, the stored type and the
 * stored length while _ModifiedByRefresh is set, so the change handlers skip those updates.
 * Choosing a new type resets the length to a default for that type and hides the length box for
 * RecursiveCharacter.
 */
using QuaneniaSoftware.Windows.Controls.Editors;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for TextSplitterControlWPF.xaml
    /// </summary>
    public partial class TextSplitterControlWPF : BaseDataFlowItemEditorControlWPF
    {
        IHasSplitterInfo _currentInstance;

        public TextSplitterControlWPF()
        {
            InitializeComponent();
            splitterTypeComboBox.SelectionChanged += SplitterTypeComboBox_SelectionChanged;
            tokenLengthTextBox.ValueChanged += TokenLengthTextBox_ValueChanged;
        }

        public bool SetModernUi { set { } }

        /// <summary>
        /// Caches Action cast to IHasSplitterInfo. If Action is not one, the cache stays null and
        /// the cast is tried again on the next read. Setting the property also refreshes the view.
        /// </summary>
        public IHasSplitterInfo currentInstance
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = Action as IHasSplitterInfo;
                }

                return _currentInstance;
            }
            set
            {
                _currentInstance = value;
                RefreshView();
            }
        }

        private void SplitterTypeComboBox_SelectionChanged(object sender, EventArgs e)
        {
            if (currentInstance == null || this._ModifiedByRefresh)
            {
                return;
            }

            currentInstance.SplitterType = (SplitterType)splitterTypeComboBox.SelectedValue;
            // Defaults are applied only when the user changes the type. A refresh keeps the stored
            // length.
            SetTokenLengthDefaults();
        }

        private void SetTokenLengthDefaults()
        {
            // Made visible first so that only the RecursiveCharacter case ends up hidden.
            tokenLengthTextBox.Visibility = Visibility.Visible;
            switch (currentInstance?.SplitterType)
            {
                case SplitterType.RecursiveCharacter:
                    tokenLengthTextBox.Visibility = Visibility.Collapsed;
                    // Because this runs outside a refresh, any ValueChanged raised by these
                    // assignments passes the handler's guard and stores the default in
                    // TokenLength. For example, choosing MarkdownHeader gives 1000.
                    tokenLengthTextBox.Value = 1;
                    break;
                case SplitterType.MarkdownHeader:
                    tokenLengthTextBox.Value = 1000;
                    break;
                case SplitterType.CharacterText:
                    tokenLengthTextBox.Value = 50;
                    break;
                case SplitterType.HtmlHeader:
                    tokenLengthTextBox.Value = 5;
                    break;
                case SplitterType.NltkText:
                    tokenLengthTextBox.Value = 1;
                    break;
                default:
                    // Also reached when currentInstance is null, because the switch value is then
                    // null.
                    throw new ArgumentException("Invalid splitter type");
            }
        }

        private void TokenLengthTextBox_ValueChanged(object sender, EventArgs e)
        {
            if (currentInstance == null || this._ModifiedByRefresh)
            {
                return;
            }

            // The box is assumed to hold a value. The cast to int truncates fractions, so 12.7
            // becomes 12.
            currentInstance.TokenLength = (int)tokenLengthTextBox.Value!.Value;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            if(currentInstance == null)
            {
                return;
            }

            _ModifiedByRefresh = true;
            // The full enum list is loaded before the stored type is selected, so that value is
            // present among the items.
            splitterTypeComboBox.ItemsSource = Enum.GetValues(typeof(SplitterType));
            splitterTypeComboBox.SelectedValue = currentInstance.SplitterType;

            tokenLengthTextBox.Value = currentInstance.TokenLength;
            tokenLengthTextBox.Visibility = currentInstance.SplitterType != SplitterType.RecursiveCharacter
                ? Visibility.Visible
                : Visibility.Collapsed;
            _ModifiedByRefresh = false;
        }
    }
}
