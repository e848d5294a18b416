/*
 * Code-behind for the Avro source wizard page: it puts the embedded Avro file picker into read
 * mode and maps the picker's file path to the source item's reader options. RefreshView pushes the
 * resolved path and the action into the picker; unlike the destination page it supplies no default
 * file name and has no compression choice. StartHashCode passes through the picker's
 * _StartHashCode bytes.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Windows;
using Selmerel.Transfer;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.WizardControls.Source_and_Destination.Avro
{
    public partial class PageFileAvroSourceControlWPF
    {
        protected bool ChangingProgrammatically = false;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                this.pageFileAvro.DesignerContext = value;
            }
        }

        public PageFileAvroSourceControlWPF()
        {
            InitializeComponent();
            pageFileAvro.pageFileControl.FileUsage = FileUsage.Read;
        }

        public override FilePath FilePath
        {
            // Action must be a DataflowItemDataSourceAvro and its layout's reader options an
            // AvroReaderOptions, otherwise these casts throw InvalidCastException.
            get => ((AvroReaderOptions)ItemData.Layout.ReaderOptions).FilePathResolved;
            set => ((AvroReaderOptions)ItemData.Layout.ReaderOptions).FilePathResolved = value;
        }

        public override FileUsage FileUsage => this.pageFileAvro.pageFileControl.FileUsage;

        private DataflowItemDataSourceAvro ItemData =>
            (DataflowItemDataSourceAvro)Action;

        public string DefaultExtension
        {
            get => pageFileAvro.pageFileControl.DefaultExtension;
            set => pageFileAvro.pageFileControl.DefaultExtension = value;
        }
        public byte[] StartHashCode => pageFileAvro.pageFileControl._StartHashCode;

        protected override void RefreshView()
        {
            ChangingProgrammatically = true;

            // The picker is given the path from the reader options first, then the action it
            // belongs to.
            pageFileAvro.pageFileControl.SetControlFilePath(FilePath);
            pageFileAvro.pageFileControl.Action = Action;

            ChangingProgrammatically = false;
        }
    }
}
