using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Editor of a subflow step: the path of the subflow file.
    /// </summary>
    public class SubflowEditorControlWPF : BaseDataFlowItemEditorControlWPF
    {
        protected FileTextBoxAndButtonWPF filePathWithButtonFileLocation;
        private GroupBox groupBoxJobInfo;

        public SubflowEditorControlWPF()
        {
            filePathWithButtonFileLocation = new FileTextBoxAndButtonWPF { FileTypes = [FileType.Df] };
            groupBoxJobInfo = new GroupBox { Header = "Subflow  Info", Content = filePathWithButtonFileLocation, VerticalAlignment = VerticalAlignment.Top };
            Content = groupBoxJobInfo;
            filePathWithButtonFileLocation.FilePathChanged += filePathWithButtonFileLocation_FilePathChanged;
        }

        private DataflowItemDataSubflow CurrentInstance => (DataflowItemDataSubflow)Action;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                filePathWithButtonFileLocation.DesignerContext = value;
            }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            filePathWithButtonFileLocation.FilePath = CurrentInstance.SubflowFilePath;
            _ModifiedByRefresh = false;
        }

        private void filePathWithButtonFileLocation_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            CurrentInstance.SubflowFilePath = new SharedResourceFilePath(filePathWithButtonFileLocation.FilePath);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBoxJobInfo.Header = Localization.Localizable.Controls.SubflowEditorControl_groupBoxJobInfo_Text;
            filePathWithButtonFileLocation.DirectoryDefaultTag = Localization.Localizable.Controls.SubflowEditorControl_filePathWithButtonFileLocation_DirectoryDefaultTag;
            filePathWithButtonFileLocation.FilePathLabelText = Localization.Localizable.Controls.SubflowEditorControl_filePathWithButtonFileLocation_FilePathLabelText;
        }
    }
}
