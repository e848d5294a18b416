/*
 * Shows database provider diagnostics. Assigning a non-null DiagnosticInfo fills a text box with
 * the installed driver names, one per line, and fills a rich text box with one line per provider
 * entry. A provider line containing "!!" is cut there, and the rest is replaced by a hyperlink
 * showing a short error message. The link's Tag holds the entry's index in ProviderInfos, which
 * the click handler parses back to show the full error text. Both boxes use a monospaced font, and
 * the rich text document's page width follows the visible width.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using UserControl = System.Windows.Controls.UserControl;


namespace Selmerel.TransferControls
{
    public partial class DbProviderDiagnosticControlWPF : BaseUserControlWPF
    {
        private DbProviderDiagnosticInfo _DiagnosticInfo;
        private const string Font = "Consolas";

        public DbProviderDiagnosticControlWPF()
        {
            InitializeComponent();
            this.richTextBoxAllowedProviderList.FontFamily = new FontFamily(Font);
            this.textBoxInstalledDrivers.FontFamily = new FontFamily(Font);
        }

        public DbProviderDiagnosticInfo DiagnosticInfo
        {
            get => _DiagnosticInfo;
            set
            {
                _DiagnosticInfo = value;
                // A null value is stored but leaves the previously loaded text on screen.
                if (value != null)
                {
                    LoadDiagnosticInfo();
                }
            }
        }

        private void RichTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (sender is RichTextBox richTextBox)
            {
                AdjustRichTextBoxWidth(richTextBox);
            }
        }

        private static void AdjustRichTextBoxWidth(RichTextBox richTextBox)
        {
            double width = richTextBox.ActualWidth -
                (richTextBox.Padding.Left + richTextBox.Padding.Right);

            // An Auto scroll bar takes room only when the content is taller than the viewport, so
            // its width is subtracted only then. For example, ActualWidth 400 with padding 5 and 5
            // and a shown bar 17 wide gives 373.
            if (richTextBox.VerticalScrollBarVisibility == ScrollBarVisibility.Visible ||
                (richTextBox.VerticalScrollBarVisibility == ScrollBarVisibility.Auto &&
                 richTextBox.ExtentHeight > richTextBox.ViewportHeight))
            {
                width -= SystemParameters.VerticalScrollBarWidth;
            }

            // Clamped at zero, so a box narrower than its padding and scroll bar never gets a
            // negative page width.
            richTextBox.Document.PageWidth = width > 0 ? width : 0;
        }

        private void LoadDiagnosticInfo()
        {
            LoadInstalledDriverInfo();

            LoadProviderInfo();
        }

        private void LoadProviderInfo()
        {
            // Called directly with null event args to set the page width before text is added,
            // since the handler reads only the sender.
            RichTextBox_SizeChanged(richTextBoxAllowedProviderList, null);

            // Clearing first means a new DiagnosticInfo replaces the old lines instead of
            // appending to them.
            richTextBoxAllowedProviderList.Document.Blocks.Clear();

            // All providers share one paragraph separated by LineBreak inlines, so each entry
            // shows on its own line, with a trailing break after the last.
            var paragraph = new Paragraph();
            foreach (var provider in DiagnosticInfo.ProviderInfos)
            {
                AddProvidersTextData(provider, paragraph);
            }
            richTextBoxAllowedProviderList.Document.Blocks.Add(paragraph);
        }

        private void AddProvidersTextData(ProviderDiagnosticInfoEntry provider, Paragraph paragraph)
        {
            var lineText = provider.ToString();
            // Only the first "!!" counts. For example, "ProvA ok" shows as plain text, while
            // "ProvB !! details" keeps "ProvB " and shows the short error message as a link
            // instead of the text after the marker.
            int errorTextIndex = lineText.IndexOf("!!");
            if (errorTextIndex > -1)
            {
                AddLinkableText(provider, paragraph, lineText, errorTextIndex);
            }
            else
            {
                paragraph.Inlines.Add(new Run(lineText));
            }
            paragraph.Inlines.Add(new LineBreak());
        }

        private void AddLinkableText(ProviderDiagnosticInfoEntry provider, Paragraph paragraph, string lineText, int errorTextIndex)
        {
            paragraph.Inlines.Add(new Run(lineText.Substring(0, errorTextIndex)));
            var hyperlink = new Hyperlink(new Run(ProviderDiagnosticInfoEntry.GetShortErrorMessage(provider.Error.Message)));
            // The index is stored as a string, and IndexOf returns the first match, so the same
            // entry object listed twice points at its first position.
            hyperlink.Tag = DiagnosticInfo.ProviderInfos.IndexOf(provider).ToString();
            hyperlink.Click += LinkLabelLinkClickedEventHandler;
            paragraph.Inlines.Add(hyperlink);
        }

        private void LinkLabelLinkClickedEventHandler(object sender, RoutedEventArgs e)
        {
            var link = sender as Hyperlink;
            // The TryParse guard ignores a link whose Tag is missing or is not a number.
            if (link != null && int.TryParse(link.Tag as string, out int errorIndex))
            {
                InfoBoxWPF.ShowError(DiagnosticInfo.ProviderInfos[errorIndex].Error.Message);
            }
        }

        private void LoadInstalledDriverInfo()
        {
            var driverStr = new StringBuilder();

            foreach (var driver in DiagnosticInfo.InstalledDrivers)
            {
                driverStr.AppendLine(driver);
            }

            textBoxInstalledDrivers.Text = driverStr.ToString();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            allowedProvidersGroupBox1.Header = Localizable.Controls.DBProviderDiagnostic_groupBox1_Text;
            drivesGroupBox.Header = Localizable.Controls.DBProviderDiagnostic_groupBox2_Text;
        }
    }
}
