using System;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Transfer_Wizard_Pages.Wizard_Pages.Xml
{
    /// <summary>
    /// Picks the XML schema (.xsd) file of an XML layout: a captioned file path box whose changes
    /// are passed on through FilePathChanged.
    /// </summary>
    public partial class XmlSchemaLocationWPF : UserControl
    {
        public XmlSchemaLocationWPF()
        {
            InitializeComponent();
            filePathSchema.FileTypes = [FileType.Xsd];
            filePathSchema.FilePathChanged += (s, e) => FilePathChanged?.Invoke(this, e);
        }

        public event EventHandler<EventArgs> FilePathChanged;

        public FilePath FilePath
        {
            get => filePathSchema.FilePath;
            set => filePathSchema.FilePath = value;
        }

        public DesignerContext DesignerContext
        {
            get => filePathSchema.DesignerContext;
            set => filePathSchema.DesignerContext = value;
        }

        /// <summary>
        /// The writer options of the XML layout whose schema this is.
        /// </summary>
        public XmlWriterOptions Options { get; set; }

        /// <summary>
        /// Whether a schema may be generated here; every caller turns it off.
        /// </summary>
        public bool AllowGenerate { get; set; } = true;

        public string Description
        {
            get => groupBoxSchema.Header as string;
            set => groupBoxSchema.Header = value;
        }

        public string DirectoryDefaultTag
        {
            get => filePathSchema.DirectoryDefaultTag;
            set => filePathSchema.DirectoryDefaultTag = value;
        }

        public string FilePathLabelText
        {
            get => labelFilePath.Content as string;
            set => labelFilePath.Content = value;
        }
    }
}
