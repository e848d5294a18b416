/*
 * A dialog that hosts a sample-text editor chosen by format. A JSON editor exists from
 * construction so that SampleText works at once. When the dialog loads, that editor is replaced by
 * one picked from RestFormatType. SampleText reads and writes whichever editor is current at that
 * moment, so RestFormatType must be set before the dialog loads to have any effect.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for FormGenerateSampleTextWPF.xaml
    /// </summary>
    public partial class FormGenerateSampleTextWPF : OKCancelDialogFormWPF
    {
        bool _IsResponse;
        RestFormatType _RestFormatType = RestFormatType.Json;
        /// <summary>
        /// This initial editor serves SampleText calls made before Loaded;
        /// ReplaceAndSetEditorControl swaps it out.
        /// </summary>
        ITextEditorControl _textEditorControl = new JsonEditorControlWPF();

        public FormGenerateSampleTextWPF(bool isResponse)
        {
            InitializeComponent();
            Loaded += FormGenerateSampleTextWPF_Loaded;
		    _IsResponse = isResponse;
        }

        private void FormGenerateSampleTextWPF_Loaded(object sender, RoutedEventArgs e)
        {
            ReplaceAndSetEditorControl();
        }

        public string SampleText
        {
            get => _textEditorControl.Output;
            // A null value is stored as an empty string.
            set => _textEditorControl.Input = value ?? string.Empty;
        }

        public RestFormatType RestFormatType
        {
            get => _RestFormatType;
            set => _RestFormatType = value;
        }

        private void ReplaceAndSetEditorControl()
        {
            OKButtonText = Localizable.Controls.OKCancelDialogForm_bitmapButtonGenerate_Text;
            ShowCustomButton = Visibility.Hidden;
            _textEditorControl = GetControl();
            EditorControlHolder.Content = _textEditorControl;
        }

        private ITextEditorControl GetControl()
        {
            ITextEditorControl textEditor;
            // Urlencoded gets the URL-encoded editor. Every other format, Xml included, gets the
            // JSON editor, and assigning FormatType on it reloads that editor's syntax language
            // and toolbar.
            if (_RestFormatType == RestFormatType.Urlencoded)
                textEditor = new EncodedUrlEditorControlWPF() ;
            else
                textEditor = new JsonEditorControlWPF() { FormatType = _RestFormatType };
            return textEditor;
        }

        protected override void LocalizeStrings()
        {
            // _IsResponse only chooses between the response title and the request title.
            Title = _IsResponse ? Localizable.Controls.FormGenerateJsonResponse : Localizable.Controls.FormGenerateJsonRequest;
        }

        private void FormGenerateSampleTextWPF_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The holder follows the window size minus fixed margins; an 800x600 window gives a
            // 750x520 holder.
            EditorControlHolder.Height = e.NewSize.Height - 80; 
            EditorControlHolder.Width = e.NewSize.Width - 50  ;
        }
    }
}
