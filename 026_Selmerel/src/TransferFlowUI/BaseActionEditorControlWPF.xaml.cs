/*
 * Hosts a flow wizard inside the editor's body panel and relays its events to the editor's own
 * events. The constructor that takes a wizard stores it and then calls ConstructWizardControl,
 * which places the wizard in PanelWizardBody and subscribes to its index and page events. On each
 * page change the editor copies the wizard's title and, when positive, its custom width, then
 * raises CommandsChanged. Setting a non-null Action pushes DesignerContext and the action data
 * into the wizard through RefreshView. Clean detaches the index handler and cleans the wizard.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public partial class BaseActionEditorControlWPF : BaseUserControlWPF, ICleanable, IFlowItemDataEditorControl
    {
        WizardControlBaseWPF _Wizard;
        private IFlowItemData _Action;

        public BaseActionEditorControlWPF() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WizardControlFlowBase must be assigned before ConstructWizardControl runs, because
        /// GetWizard returns that property.
        /// </summary>
        public BaseActionEditorControlWPF(WizardControlFlowBaseWPF wizardControlFlowBase) : this()
        {
            WizardControlFlowBase = wizardControlFlowBase;
            ConstructWizardControl();
        }

        /// <summary>
        /// Re-raises with the wizard's sender, not this editor, as the event source.
        /// </summary>
        private void _Wizard_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedIndexChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Both read _Wizard directly, so they work only on editors built with the wizard-taking
        /// constructor.
        /// </summary>
        public int SelectedIndex => _Wizard.SelectedWizardPageIndex;
        public int PageCount => _Wizard.PageCount;

        public event EventHandler<WizardCommandInvokeEventArgs> CommandInvokeRequested;
        public event EventHandler SelectedIndexChanged;

        private void ConstructWizardControl()
        {
            _Wizard = GetWizard();
            _Wizard.AllowSkinning = false;
            _Wizard.Name = "_Wizard";
            _Wizard.TabIndex = 0;

            PanelWizardBody.Content = _Wizard;
            _Wizard.SelectedWizardPageIndexChanged += _Wizard_SelectedIndexChanged;
            _Wizard.PageChanged += WizardContainerForDiagrams_PageChanged;
        }

        private void WizardContainerForDiagrams_PageChanged(object sender, EventArgs e)
        {
            Title = _Wizard.Title;

            // A zero or negative custom width leaves the editor's current Width unchanged.
            if (_Wizard.CustomWidth > 0)
            {
                Width = _Wizard.CustomWidth;
            }
            // Raised with null event arguments, so handlers must not read them.
            CommandsChanged?.Invoke(this, null);
        }

        private WizardControlFlowBaseWPF WizardControlFlowBase { get; set; }

        public WizardControlBaseWPF WizardControl => _Wizard;

        private WizardControlBaseWPF GetWizard()
        {
            return WizardControlFlowBase;
        }

        /// <summary>
        /// DesignerContext is assigned first so it is in place when SetItemData runs; as async
        /// void, callers do not wait for the data load to finish.
        /// </summary>
        protected override async void RefreshView()
        {
            ((_Wizard as WizardControlFlowBaseWPF)).DesignerContext = DesignerContext;

            await (_Wizard as WizardControlFlowBaseWPF).SetItemData(Action as FlowItemDataBase);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IFlowItemData Action
        {
            get { return _Action; }
            set
            {
                _Action = value;
                // Assigning null clears the stored action without refreshing the wizard, which
                // keeps showing the previous data.
                if (value != null)
                {
                    RefreshView();
                }
            }
        }

        public DesignerContext DesignerContext { get; set; }

        public event EventHandler CommandsChanged;

        public ICommand[] Commands
        {
            get
            {
                // Returns null when the wizard has no command list, otherwise a new array copied
                // from it.
                return _Wizard.Commands?.ToArray();
            }
        }

        public string Title { get; set; }

        public void Clean()
        {
            // The null check covers editors made with the parameterless constructor, where no
            // wizard was ever created.
            if (_Wizard != null)
            {
                _Wizard.SelectedWizardPageIndexChanged -= _Wizard_SelectedIndexChanged;
                _Wizard.Clean();
            }
        }
    }
}
