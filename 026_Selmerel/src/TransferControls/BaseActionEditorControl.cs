/*
 * Hosts a flow wizard as the editor for one dataflow item and keeps a TransferSetting in step with
 * that item's layout. Assigning a non-null Action builds a fresh setting from the item's layout,
 * hands the setting, DesignerContext and item to the wizard, and listens for layout changes on the
 * item. Edits made in the setting flow back into the item through setting_LayoutChanged, while a
 * layout change on the item rebuilds the whole setting. Wizard page changes update Title and Width
 * and raise CommandsChanged so that hosts re-read Commands.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

using System;
using System.ComponentModel;
using System.Drawing;
using ICommand = Selmerel.Core.ICommand;

namespace Selmerel.TransferControls
{
	public class BaseActionEditorControl : WizardContainerBase, IFlowItemDataEditorControl
    {
        public BaseActionEditorControl() : base()
        {
        }

        public BaseActionEditorControl(WizardControlFlowBase wizardControlFlowBase)
        {
            Size = new Size(590, 405);
            WizardControlFlowBase = wizardControlFlowBase;
            ConstructWizardControl();
        }

        #region Properties

        /// <summary>
        /// Returns whatever WizardControlFlowBase holds when called, so it is null under the
        /// parameterless constructor until the property is set.
        /// </summary>
        protected override WizardControlBase GetWizard()
        {
            return WizardControlFlowBase;
        }

        public WizardControlFlowBase WizardControlFlowBase { get; set; }

        public TransferSetting Setting { get; set; }

        private IFlowItemData _Action;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;

                // Null is stored but causes no refresh, so the wizard keeps the previous setting
                // and item.
                if(value != null) RefreshView();
            }
        }

        public DesignerContext DesignerContext { get; set; }

        public string Title { get; set; }

        public override void ConstructWizardControl()
        {
            base.ConstructWizardControl();
            _Wizard.PageChanged += WizardContainerForDiagrams_PageChanged;
        }

        private void WizardContainerForDiagrams_PageChanged(object sender, EventArgs e)
        {
            Title = _Wizard.Title;
            // A CustomWidth of zero or less leaves the current width alone.
            if (_Wizard.CustomWidth > 0) Width = _Wizard.CustomWidth;
            CommandsChanged?.Invoke(this, null);
        }

        protected void RefreshView()
        {
            // Action must be a FlowItemDataBase here, since the direct cast below throws for any
            // other type.
            BuildSetting();

            (_Wizard as WizardControlFlowBase).DesignerContext = DesignerContext;
            (_Wizard as WizardControlFlowBase).ItemData = (FlowItemDataBase)this.Action;

            if (_Action is DataflowItemDataWithLayout layout)
            {
                layout.LayoutChanged += _Action_LayoutChanged;
            }
        }

        private void BuildSetting()
        {
            var settingNew = new TransferSetting();

            // The first matching case wins, so IDataTextBuilder is tested before
            // DataflowItemDataParserBase: a text builder's layout becomes the destination, while
            // other parsers' layouts become the source. An item that matches no case gets an empty
            // setting.
            switch (_Action)
            {
                case DataflowItemDataSource source:
                    settingNew.SetSource(source.Layout, false);
                    settingNew.SetDestination(new DbLayout(), false);
                    break;

                case DataflowItemDataStagingTable stagingTable:
                    settingNew.SetSource(stagingTable.Layout, false);
                    settingNew.SetDestination(new DbLayout(), false);
                    break;

                case IDataTextBuilder dataTextBuilder:
                    settingNew.SetDestination(((Action as DataflowItemDataParserBase).Layout), false);
                    break;

                case DataflowItemDataParserBase dataflowItemDataParserBase:
                    settingNew.SetSource(dataflowItemDataParserBase.Layout, false);
                    break;

                case DataflowItemDataDestination destination:
                    settingNew.SetDestination(destination.Layout, false);
                    break;
                case DataflowItemDataAggregate aggregate:
                    settingNew.SetDestination(aggregate.Layout, false);
                    break;
            }

            (_Wizard as WizardControlFlowBase).Setting = settingNew;

            // Both events share one handler, which uses the item's type to decide which side to
            // copy back.
            settingNew.SourceChanged += setting_LayoutChanged;
            settingNew.DestinationChanged += setting_LayoutChanged;
        }

        private void _Action_LayoutChanged(object sender, EventArgs e)
        {
            BuildSetting();
        }

        private void setting_LayoutChanged(object sender, EventArgs e)
        {
            // sender must be the TransferSetting that raised the event. The item's type, not which
            // event fired, decides whether Source or Destination is copied.
            var setting = (TransferSetting)sender;

            switch (_Action)
            {
                case DataflowItemDataSource source:
                    source.Layout = setting.Source;
                    break;

                case DataflowItemDataStagingTable stagingTable:
                    stagingTable.Layout = setting.Source;
                    break;

                case DataflowItemDataDestination destination:
                    destination.Layout = setting.Destination;
                    break;
                case IDataTextBuilder textBuilder:
                    (_Action as DataflowItemDataParserBase).Layout = setting.Destination;
                    break;

                case DataflowItemDataParserBase parserAction:
                    parserAction.Layout = setting.Source;
                    break;
                // Catch-all for any other layout-carrying item not matched above, which takes the
                // destination layout.
                case DataflowItemDataWithLayout dataWithLayoutAction:
                    dataWithLayoutAction.Layout = setting.Destination;
                    break;
            }
        }

        public event EventHandler CommandsChanged;

        public ICommand[] Commands
        {
            get
            {
                // Null when the wizard has no command list; otherwise a new array filled from that
                // list.
                return _Wizard.Commands != null ? _Wizard.Commands.ToArray() : null;
            }
        }
        #endregion
    }
}
