/*
 * Shared Parquet file page that configures its file-selection control for the "parquet" extension
 * with the Parquet and Web file types. It forwards DesignerContext to that control and exposes a
 * public flag that pages set while filling controls.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public partial class PageFileParquetWPF
    {
        /// <summary>
        /// No logic reads this here; pages that use it set it while filling controls so their
        /// change handlers skip writing values back.
        /// </summary>
        public bool _ChangingProgrammatically;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                pageFileControl.DesignerContext = value;
            }
        }

        public PageFileParquetWPF()
        {
            InitializeComponent();
            // Stored without a dot, because the source page compares it against
            // FilePath.GetExtensionWithoutDot.
            pageFileControl.DefaultExtension = "parquet";
            pageFileControl.FileTypes = new FileType[]{FileType.Parquet, FileType.Web};
            pageFileControl.PriorityFileType = FileType.Parquet;
        }
    }
}
