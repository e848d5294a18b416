/*
 * An editor control for URL-encoded key=value text built on the shared sample-text editor. The
 * constructor creates the inner editor through InitializeComponent and then builds the toolbar,
 * which holds copy and verify commands. Input and Output write and read the inner document's text.
 * Verify sets the result label from a regular-expression check of the current text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.BarControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class EncodedUrlEditorControlWPF : BaseDataFlowItemEditorControlWPF , ITextEditorControl
    {
        public EncodedUrlEditorControlWPF()
        {
            InitializeComponent();
            // BuildToolbar uses sampleTextEditor, so it has to run after InitializeComponent has
            // created that editor.
            BuildToolbar();
            MinWidth = 600;
            MinHeight = 450;
        }

        public string Input { set => sampleTextEditor.SyntaxEditor.Document.SetText(value); }
        public string Output => sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text;
        internal bool HasCorrectSyntax => NoSyntaxErrors();
        
        public void BuildToolbar()
        {
            ToolbarBuilderEncodedUrlVisualizerWPF builder = new ToolbarBuilderEncodedUrlVisualizerWPF();
            builder.BuildEncodedUrlVisualizerToolbar(sampleTextEditor.toolbarVisualizer, this);
        }

        internal void Verify()
        {
            if (HasCorrectSyntax)
            {
                sampleTextEditor.labelVerificationResult.Content = Localizable.Strings.ValidEncodedString;
            }
            else
            {
                sampleTextEditor.labelVerificationResult.Content = Localizable.Strings.InvalidEncodedString;
            }
        }
        
        public bool NoSyntaxErrors()
        {
            // The pattern matches one or more name=value pairs joined by "&". Each name is made of
            // word characters, and each value is a run with no whitespace or "&", or is empty.
            // Spaces are allowed around "=" and "&". For example, "a=1&b=" matches, while
            // "a=1&&b=2", "a b=1" and empty text do not.
            string pattern = @"^(\w+\s*=\s*(?:[^\s&]+|)\s*&\s*)*\w+\s*=\s*(?:[^\s&]+|)$";
            string input = sampleTextEditor.SyntaxEditor.Document.CurrentSnapshot.Text;

            Regex regex = new Regex(pattern);
            Match match = regex.Match(input);

            if(match.Success)
                return true;
            
            return false;
        }
        
    }
}
