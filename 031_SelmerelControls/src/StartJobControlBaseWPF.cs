/*
 * Editor for a start-job flow action. It builds a file path picker with a parameter marker and a
 * wait-for-execution check box in code, then appends both group boxes to whatever content the
 * control is given. When an action is assigned, RefreshView loads the path and the wait flag under
 * _Suspended. After that, user edits flow back to the action through its IProvidesEditFile and
 * IHasWaitForExecution views. The AI properties group shows only for actions that support waiting.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class StartJobControlBaseWPF 
        : FlowActionControlBaseWPF
    {
        protected GroupBox groupBoxJobInfo;
        protected GroupBox groupBoxAiRunJobProperties;
        private DesignerContext _DesignerContext;
        public FilePathTextBoxAndButtonWithCloudControlWPF filePathWithButtonFileLocation;
        protected ParameterSupportMarkerWPF parameterSupportMarker;
        protected CheckBox checkBoxWaitForExecution;

        /// <summary>
        /// Controls are created before handlers are attached, because the handlers subscribe to
        /// events on those controls.
        /// </summary>
        public StartJobControlBaseWPF()
        {
            InitializeControls();
            InitializeEventHandlers();
        }

        private void InitializeControls()
        {
            filePathWithButtonFileLocation = new FilePathTextBoxAndButtonWithCloudControlWPF();
            parameterSupportMarker = new ParameterSupportMarkerWPF();
            var jobInfoPanel = new DockPanel();
            // The dock is set before the marker is added, so the marker takes the right edge and
            // the path picker, added last, fills the rest.
            DockPanel.SetDock(parameterSupportMarker, Dock.Right);
            jobInfoPanel.Children.Add(parameterSupportMarker);
            jobInfoPanel.Children.Add(filePathWithButtonFileLocation);
            groupBoxJobInfo = new GroupBox { Content = jobInfoPanel };
            checkBoxWaitForExecution = new CheckBox();
            groupBoxAiRunJobProperties = new GroupBox { Content = checkBoxWaitForExecution };
        }

        private void InitializeEventHandlers()
        {
            filePathWithButtonFileLocation.FilePathChanged += filePathWithButtonFileLocation_FilePathChanged;
            checkBoxWaitForExecution.Checked += checkBoxWaitForExecution_CheckedChanged;
            checkBoxWaitForExecution.Unchecked += checkBoxWaitForExecution_CheckedChanged;
            
            parameterSupportMarker.MouseEnter += (s, e) =>
            {
                // Mouse.OverrideCursor applies to the whole application, so MouseLeave has to
                // reset it to null.
                Mouse.OverrideCursor = Cursors.Hand;
            };
            parameterSupportMarker.MouseLeave += (s, e) =>
            {
                Mouse.OverrideCursor = null;
            };
        }

        /// <summary>
        /// Appends the two group boxes after whatever the new content already holds. The content
        /// must implement IAddChild, as WPF panels do, or the cast throws.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            ((IAddChild)Content).AddChild(groupBoxJobInfo);
            ((IAddChild)Content).AddChild(groupBoxAiRunJobProperties);
        }

        public override DesignerContext DesignerContext
        {
            get
            {
                return _DesignerContext;
            }

            set
            {
                _DesignerContext = value;

                // The same context object is also given to the picker as its file context
                // provider.
                filePathWithButtonFileLocation.FileContextProvider = value;
            }
        }

        /// <summary>
        /// Setting JobAction sets Action, so a non-null value also triggers RefreshView.
        /// </summary>
        protected IFlowItemDataStartJob JobAction
        {
            get { return Action as IFlowItemDataStartJob; }
            set { Action = value; }
        }

        public IProvidesEditFile EditFileAction
        {
            get { return Action as IProvidesEditFile; }
        }

        private void filePathWithButtonFileLocation_FilePathChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;

            // Only the path string is stored on the action, not the FilePath object.
            EditFileAction.FilePath = filePathWithButtonFileLocation.FilePath.Path;

        }

        private void checkBoxWaitForTask_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
            
        }
        
        private void checkBoxWaitForExecution_CheckedChanged(object sender, EventArgs e)
        {
            if (_Suspended) return;
        
            // Update the waitForExecution property based on checkbox state
            if (EditFileAction is IHasWaitForExecution hasWaitForExecution)
            {
                // Both Checked and Unchecked arrive here, and comparing with true turns an
                // indeterminate null state into false.
                hasWaitForExecution.WaitForExecution = checkBoxWaitForExecution.IsChecked == true;
            }
        }

        protected override void RefreshView()
        {
            // Suspending stops the picker and check box handlers from writing the values being
            // loaded straight back into the action.
            _Suspended = true;
            
            var filePath = new FilePath();
            // Builds a fresh FilePath from the action's stored path string, the reverse of what
            // the FilePathChanged handler does.
            filePath.SetPath(EditFileAction.FilePath, true);
            filePathWithButtonFileLocation.FilePath = filePath;
            
            UpdateAiPropertiesVisibility();
            UpdateWaitForExecutionCheckbox();

            _Suspended = false;
        }
        
        private void UpdateAiPropertiesVisibility()
        {
            // Collapsed rather than Hidden, so the group takes no layout space for actions without
            // a wait flag.
            groupBoxAiRunJobProperties.Visibility = EditFileAction is IHasWaitForExecution 
                ? Visibility.Visible 
                : Visibility.Collapsed;
        }
        
        private void UpdateWaitForExecutionCheckbox()
        {
            if (EditFileAction is IHasWaitForExecution hasWaitForExecution)
            {
                checkBoxWaitForExecution.IsChecked = hasWaitForExecution.WaitForExecution;
            }
        }

        protected override void LocalizeStrings()
        {
            // Runs the base localization first, then sets the texts for the controls built in
            // InitializeControls.
            base.LocalizeStrings();
            
            groupBoxJobInfo.Header = Localizable.Controls.StartJobControl_groupBoxJobInfo_Text;
            groupBoxAiRunJobProperties.Header = Localizable.Controls.StartJobControl_groupBoxAiRunJobProperties_Text;
            checkBoxWaitForExecution.Content = Localizable.Controls.StartJobControl_checkBoxWaitForExecution_Text;
            filePathWithButtonFileLocation.DirectoryDefaultTag =
                Localizable.Controls.StartJobControl_filePathWithButtonFileLocation_DirectoryDefaultTag;
            filePathWithButtonFileLocation.FilePathLabelText =
                Localizable.Controls.StartJobControl_filePathWithButtonFileLocation_FilePathLabelText;
        }
    }
}
