/*
 * Code-behind for the Avro file picker shared by the source and destination pages: the constructor
 * sets the inner file control's default extension to avro, allows the Avro and Avro_Binary file
 * types with Avro preferred, and DesignerContext is forwarded to that control.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Windows;

namespace Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.WizardControls.Source_and_Destination.Avro
{
    public partial class PageFileAvroWPF
    {
        protected bool ChangingProgrammatically = false;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                this.pageFileControl.DesignerContext = value;
            }
        }

        public PageFileAvroWPF()
        {
            InitializeComponent();
            pageFileControl.DefaultExtension = "avro";
            pageFileControl.FileTypes = new[] { FileType.Avro, FileType.Avro_Binary };
            pageFileControl.PriorityFileType = FileType.Avro;
        }
    }
}
