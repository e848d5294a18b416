/*
 * Small window that URL-encodes or URL-decodes the input box text with HttpUtility and shows the
 * result in the output box; a third button copies that output to the clipboard.
 */
using System;
using System.Windows;
using Selmerel.Localization;
using System.Web;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor
{
    public partial class EncodeDecodeWPF: BaseWindowWpf
    {
        /// <summary>
        /// Copy of the input box text, refreshed on every text change; Perform reads this field
        /// instead of the box.
        /// </summary>
        private string Input;

        public EncodeDecodeWPF()
        {
            InitializeComponent();

            this.textboxInput.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.TextboxInput_TextChanged);
            this.bitmapButtonEncode.Click += new System.Windows.RoutedEventHandler(this.BitmapButtonEncode_Click);
            this.bitmapButtonDecode.Click += new System.Windows.RoutedEventHandler(this.BitmapButtonDecode_Click);
            this.bitmapButtonCopyDecodedUrl.Click += new System.Windows.RoutedEventHandler(this.BitmapButtonCopyDecodedUrl_Click);
        }

        private void BitmapButtonCopyDecodedUrl_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // The clipboard is emptied before the output text is placed on it.
            Clipboard.Clear();
            Clipboard.SetText(textBoxOutput.Text);
        }

        private void BitmapButtonDecode_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            Perform(UrlOperation.Decode);
        }

        private void BitmapButtonEncode_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            Perform(UrlOperation.Encode);
        }

        private void TextboxInput_TextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            Input = textboxInput.Text;
        }

        /// <summary>
        /// Encode turns spaces into '+' and reserved characters into percent escapes, so "a
        /// b&amp;c" becomes "a+b%26c"; Decode reverses this. Any exception is reported with the
        /// invalid-URL message and leaves the output unchanged.
        /// </summary>
        private void Perform(UrlOperation operation)
        {
            try
            {
                switch (operation)
                {
                    case UrlOperation.Encode:
                        textBoxOutput.Text = HttpUtility.UrlEncode(Input);
                        break;
                    case UrlOperation.Decode:
                        textBoxOutput.Text = HttpUtility.UrlDecode(Input);
                        break;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, Localizable.Strings.EncodeDecodeInvalidUrl, null);
            }
        }
    }
}
