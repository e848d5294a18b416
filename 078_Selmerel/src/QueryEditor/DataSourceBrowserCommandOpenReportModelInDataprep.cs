/*
 * Opens the report model file selected in the data source browser for data preparation, and is
 * visible only when that file's type is an integrator report model. Perform loads the file as an
 * XML document and passes its data layout and path to PrepareLayout with a
 * report-model-to-dataprep integrator.
 */
using Selmerel.Core;
using Selmerel.Dataprep;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public class DataSourceBrowserCommandOpenReportModelInDataprep : DbBrowserCommandBase
    {
        public DataSourceBrowserCommandOpenReportModelInDataprep()
        {
            Descriptor = Localizable.Commands.ReportMinerCommandOpenReportModelInDataprep;
            MenuImage = IconManager.GetImage(Localizable.Images.PerformDataPreparation);
        }

        public override bool Visible => base.Visible && IsReportModel();
        public override bool Enabled => true;

        protected override void Perform()
        {
            var filePath = DataSourceBrowserControl?.GetSelectedNode()?.FilePath;
            var document = new UdDocumentPersister().LoadXmlFromFile(filePath);
            // PrepareLayout runs only when loading returned a document.
            document?.PrepareLayout(document.DataLayout, filePath, new IntegratorReportModelToDataPrep());
        }

        private bool IsReportModel() => DataSourceBrowserControl?.GetSelectedNode()?.FilePath?.GetFileType() == FileType.IntegratorReportModel;
    }
}
