/*
 * The shared editor body used by the sample-text controls. It builds a syntax editor in code,
 * places it in syntaxGrid, and exposes its document text. A one-second timer asks IdeManager to
 * refresh the enabled state of the toolbar's command links, which is how the commands' Enabled
 * properties reach the screen. A text change resets a ValidJson label to Unverified.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SampleTextEditorControlWPF.xaml
    /// </summary>
    public partial class SampleTextEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Line numbers in the editor start at 1 instead of 0.
        /// </summary>
        private const int StartingLineNumber = 1;
        private System.Windows.Data.Binding heightBinding;
        private System.Windows.Data.Binding widthBinding;
        DispatcherTimer _timer;
        /// <summary>
        /// This field stays null until BodyControlUiBuilder has run.
        /// </summary>
        public SyntaxEditor SyntaxEditor;
       
        public SampleTextEditorControlWPF()
        {
            InitializeComponent();
            // BodyControlUiBuilder must run before InitializeEvents and before Children.Add,
            // because both of them use SyntaxEditor.
            BodyControlUiBuilder();
            InitializeEvents();
            syntaxGrid.Children.Add(SyntaxEditor);
        }
        
        public string Input { set => SyntaxEditor.Document.SetText(value); }
        public string Output => SyntaxEditor.Document.CurrentSnapshot.Text;
        internal bool HasText => SyntaxEditor.Document.CurrentSnapshot.HasContent;
        
        void InitializeEvents()
        {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += Timer_Tick;
            // The timer starts in the constructor, starts again on Loaded, and stops on Unloaded,
            // so a control that is loaded again resumes polling.
            _timer.IsEnabled = true;
            _timer.Start();
            Loaded += (s, args) => _timer.Start();
            Unloaded += (s, args) => _timer.Stop();
            SyntaxEditor.Document.TextChanged += Document_TextChanged;
            
        }

        private void Document_TextChanged(object sender, QuaneniaSoftware.Text.TextSnapshotChangedEventArgs e)
        {
            // Only the ValidJson text is reset; error messages and the encoded-string results stay
            // until the next verification.
            if ((string)this.labelVerificationResult.Content == Localizable.Strings.ValidJson)
            {
                this.labelVerificationResult.Content = Localizable.Strings.Unverified;
            }
            
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Each tick re-evaluates Enabled on every link, so a change to the text or to the
            // parse errors shows on the toolbar within about a second.
            IdeManager.Instance.RefreshEnabledDisabled(this.toolbarVisualizer.CommandLinks);
        }
        void BodyControlUiBuilder()
        {
            SyntaxEditor = new SyntaxEditor();
            SyntaxEditor.Name = "_Editor";
            SyntaxEditor.IsDefaultContextMenuEnabled = false;
            SyntaxEditor.IsCollapsibleRegionHighlightingEnabled = true;
            SyntaxEditor.IsCurrentLineHighlightingEnabled = true;
            SyntaxEditor.IsMultiLine = true;

            SyntaxEditor.AreIndentationGuidesVisible = true;
            SyntaxEditor.AreWordWrapGlyphsVisible = true;
            SyntaxEditor.Document.OutliningMode = QuaneniaSoftware.Windows.Controls.SyntaxEditor.Outlining.OutliningMode.Automatic;

            // Set the origin of the line numbers to 1 for the editor
            SyntaxEditor.Document.LineNumberOrigin = StartingLineNumber;
            SyntaxEditor.IsAutoCorrectEnabled = true;
            SyntaxEditor.IsDelimiterAutoCompleteEnabled = true;
            SyntaxEditor.CanSplitHorizontally = false;
            SyntaxEditor.IsLineNumberMarginVisible = true;
            SyntaxEditor.IsDefaultContextMenuEnabled = true;
            SyntaxEditor.VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
            SyntaxEditor.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;

            
        }

        internal void CopyToClipBoard()
        {
            // The whole document text is placed on the clipboard in place of its previous
            // contents.
            System.Windows.Clipboard.Clear();
            System.Windows.Clipboard.SetText(SyntaxEditor.Document.CurrentSnapshot.Text);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelVerification.Content = Localizable.Controls.VerificationResult;
            labelVerificationResult.Content = Localizable.Strings.Unverified;
        }
    }
}
