using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    /// <summary>
    /// Settings panel for a step that runs a SQL script file; keeps the action's FilePath and the
    /// path box in step.
    /// </summary>
    public partial class RunSqlFileControlWPF
    {
        public RunSqlFileControlWPF()
        {
            InitializeComponent();

            fileTextBoxAndButtonSource.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
            fileTextBoxAndButtonSource.FileTypes = new FileType[] { FileType.Sql };
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new IFlowItemDataRunSqlFile Action
        {
            get => base.Action as IFlowItemDataRunSqlFile;
            set => base.Action = value;
        }

        /// <summary>
        /// Each change stores a new SharedResourceFilePath, so the action does not share the
        /// control's path object.
        /// </summary>
        private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
        {
            Action.FilePath = new SharedResourceFilePath(fileTextBoxAndButtonSource.FilePath);
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            if (_Suspended) return;

            try
            {
                var path = new SharedResourceFilePath();
                path.SetPath(Action.FilePath.UncPath, true);

                fileTextBoxAndButtonSource.FilePath = path;
            }
            finally
            {
                _Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            groupBoxFileInfo.Header = Localizable.Controls.RunSqlFileControl_groupBoxFileInfo_Text;
            fileTextBoxAndButtonSource.DirectoryDefaultTag = Localizable.Controls.RunSqlFileControl_fileTextBoxAndButtonSource_DirectoryDefaultTag;
            fileTextBoxAndButtonSource.FilePathLabelText = Localizable.Controls.RunSqlFileControl_fileTextBoxAndButtonSource_FilePathLabelText;
        }
    }
}
