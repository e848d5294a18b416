/*
 * Hosts flow-item editors as a paged wizard. SetItemData stores the item, rebuilds the page list
 * from FlowEditorPageTypes and shows the first page, and each page the base constructs is given
 * the layout default, the designer context and the item data here. Showing a page puts it in the
 * body panel, copies its title and width, rebuilds the command list and raises PageChanged. The
 * toolbar is refilled for each page and refreshed on every timer tick. The page classes at the end
 * each pick a hosted editor control and a rule for moving on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Wizards;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;

namespace Selmerel.DataTransfer.Wizards
{
    /// <summary>
    /// Base class for wizard controls for all the transformations in DW that have the concept of Pages.
    /// </summary>
    public partial class WizardControlFlowBaseWPF : WizardControlBaseWPF, IEditor, IEnableDisableOkButton, ICleanable
    {
        /// <summary>
        /// Page types in wizard order; CreateWizardPages copies them into the page list, so they
        /// must be filled before SetItemData runs.
        /// </summary>
        public List<Type> FlowEditorPageTypes { get; } = [];
        /// <summary>
        /// Toolbar for the current page's command links; AssignToolbar empties and refills it on
        /// every page change.
        /// </summary>
        private readonly WPFToolbar _selmerelToolBar = new();
        private FlowItemDataBase _itemData;

        public WizardControlFlowBaseWPF()
        {
            InitializeComponent();
            PanelTop.Visibility = Visibility.Collapsed;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FlowItemDataBase ItemData { get => _itemData; }

        public override ISelmerelBarManager BarManager { get; set; }

        /// <summary>
        /// The item is stored before SetupWizard because CreateWizardPages and IsPageVisible both
        /// read ItemData. With no current page, ShowPageAsync ignores the index and builds
        /// WizardPages[0], so the list needs at least one page.
        /// </summary>
        public async Task SetItemData(FlowItemDataBase value)
        {
            _itemData = value;
            SetupWizard();
            await ShowPageAsync(0);
        }

        public DesignerContext DesignerContext { get; set; }

        /// <summary>
        /// REST OpenAPI items keep only the pages visible at setup time, so hidden pages never
        /// enter the list; for other items every type is added and visibility is checked again
        /// during step-by-step navigation.
        /// </summary>
        protected override void CreateWizardPages()
        {
            if (ItemData is CommandEditRestOpenApi)
            {
                AddWizardPageCustom();
                return;
            }

            foreach (Type pagType in FlowEditorPageTypes)
            {
                AddWizardPage(pagType);
            }
        }

        /// <summary>
        /// The checker is built around the current ItemData and receives the base answer, which is
        /// always true, as its default.
        /// </summary>
        public override bool IsPageVisible(Type type)
        {
            var checker = new WizardPageVisibilityCheckerForApi(ItemData);
            return (checker.IsPageVisible(type, base.IsPageVisible(type)));
        }

        /// <summary>
        /// Previous and Next always lead the command list, followed by the page's own commands;
        /// preview, cancel and confirm are added only when wizards are not shown as popups.
        /// </summary>
        protected override void ShowPage(IEditorPage page)
        {
            AssignPage(page);
            Commands = new List<ICommand>()
            {
                CommandBuilder.CreatePreviousICommand(),
                CommandBuilder.CreateNextICommand(),
            };

            // If the page notifies wizard that it supports commands, add them to the action bar of the wizard
            if (page is ISupportCommandLinks)
            {
                var pageCommandLinks = ((ISupportCommandLinks)CurrentPage).GetPageCommands();
                Commands.AddRange(GetCommandsFromLinks(pageCommandLinks));
            }
            if (page is ISupportCommands)
            {
                Commands.AddRange(((ISupportCommands)CurrentPage).GetPageCommands());
            }
            if (!JaldaLinContext.Client.ShowWizardAsPopups)
            {
                Commands.Add(CommandBuilder.CreatePreviewInputICommand());
                Commands.Add(CommandBuilder.CreatePreviewOutputICommand());
                Commands.Add(CommandBuilder.CreateCancelICommand());
                Commands.Add(CommandBuilder.CreateConfirmICommand());
            }

            // Title reads the label that AssignPage has just set, so AssignPage must stay first. A
            // description with Width 900 sets CustomWidth to 900; a zero or missing width leaves
            // the earlier value.
            Title = PageTitle.Text;
            var props = PageProperties[SelectedWizardPageIndex];
            if (props?.Width > 0)
            {
                CustomWidth = props.Width;
            }

            // Raising page changed must be called at the end.
            RaisePageChanged();
        }

        /// <summary>
        /// Called by ConstructWizardPage right after the page instance is created. DesignerContext
        /// is set before the item data loads; NextAsync and BackAsync later read its IsSafeMode
        /// from the current page.
        /// </summary>
        protected override async Task OnPageConstructedAsync(IEditorPage page)
        {
            AssignDefaultLayoutBuildingOptions(page);

            if (page is IFlowActionEditorPage flowActionEditorPage)
            {
                flowActionEditorPage.DesignerContext = DesignerContext;
                await flowActionEditorPage.SetItemDataAsync(ItemData);
            }
        }

        /// <summary>
        /// Visibility is fixed once, at setup, and depends on ItemData already being assigned.
        /// </summary>
        private void AddWizardPageCustom()
        {
            foreach (Type pagType in FlowEditorPageTypes)
            {
                if (IsPageVisible(pagType))
                    AddWizardPage(pagType);
            }
        }

        /// <summary>
        /// Only destination layout pages receive a default; it is applied before the page's item
        /// data is set.
        /// </summary>
        protected internal override void AssignDefaultLayoutBuildingOptions(IEditorPage page)
        {
            // Set the default for layout building option
            if (page is IDestinationLayoutPage destPage)
            {
                //Setting default value for LayoutBuildingDefaultMode to DestinationDefaultDataFlow
                destPage.LayoutBuildingDefaultMode = LayoutBuildingDefaultMode.DestinationDefaultDataFlow;
            }
        }

        /// <summary>
        /// Pages not derived from WizardPageBaseWPF are neither cleaned nor cleared from
        /// CurrentPage. For the rest, commands are unregistered, the page cleans up, leaves the
        /// body panel and is disposed, and CurrentPage stays null until the next page is
        /// constructed.
        /// </summary>
        protected override void CleanCurrentPage()
        {
            if (CurrentPage is WizardPageBaseWPF pageControl)
            {
                UnregisterPageCommands();
                pageControl.Clean();
                PanelWizardBody.Content = null;
                pageControl.Dispose();
                CurrentPage = null;
            }
        }

        /// <summary>
        /// The toolbar stays hidden while its links are swapped, then is sized at 25 units per
        /// link; for example, 4 links give a width of 100.
        /// </summary>
        protected override void AssignToolbar()
        {
            _selmerelToolBar.Hide();
            UnregisterPageCommands();
            RegisterPageCommands();
            _selmerelToolBar.Width = _selmerelToolBar.CommandLinks.Count * 25;
            _selmerelToolBar.Show();
        }

        protected override void AssignPage(IEditorPage page)
        {
            // The page must be a WPF Control, otherwise this cast throws InvalidCastException.
            var cont = (Control)page;
            PanelWizardBody.Content = cont;
            // PageProperties is rebuilt by reflection on every read and throws
            // DataTransferUIException when any listed page type lacks PagePropertiesAttribute. The
            // lookup uses SelectedWizardPageIndex, which the base has already moved to this page.
            var props = PageProperties[SelectedWizardPageIndex];
            if (props != null)
                PageTitle.Text = props.Title;

        }

        /// <summary>
        /// Links are gathered in a fixed order: the page's own links, then its ICommands wrapped as
        /// links, then the base commands, which stay empty unless GetBaseCommands is overridden.
        /// </summary>
        protected internal override void RegisterPageCommands()
        {
            List<ISelmerelBarCommandLink> commands = [];
            if (CurrentPage is ISupportCommandLinks supportCommandPage)
            {
                commands.AddRange(supportCommandPage.GetPageCommands());
            }

            if (CurrentPage is ISupportCommands cmdPage)
            {
                commands.AddRange(AddLinks(cmdPage.GetPageCommands()));
            }
            commands.AddRange(GetBaseCommands());
            CommandBuilder.RegisterPageCommands(_selmerelToolBar, commands);
        }

        private ISelmerelBarCommandLink[] AddLinks(ICommand[] commands)
        {
            List<ISelmerelBarCommandLink> links = [];
            var tbb = new ToolBarBuilderBase();
            foreach (var command in commands)
            {
                links.Add(ToolBarBuilderBase.MakeLink(command));
            }

            return [.. links];
        }

        protected internal override void UnregisterPageCommands()
        {
            CommandBuilder.RemovePreviousPageCommands(_selmerelToolBar);
        }

        /// <summary>
        /// Runs on each timer tick from the time Loaded subscribes it until Clean removes the
        /// handler, re-evaluating the enabled state of every toolbar link.
        /// </summary>
        protected override void Instance_TimerTick(object sender, EventArgs e)
        {
            IdeManager.Instance?.RefreshEnabledDisabled(_selmerelToolBar.CommandLinks);
        }

        void IEditor.Show()
        {
            Show();
        }

        /// <summary>
        /// The synchronous IEditor members block until the async navigation finishes; GetResult
        /// rethrows the original exception rather than an AggregateException.
        /// </summary>
        bool IEditor.Back() => BackAsync().GetAwaiter().GetResult();

        bool IEditor.Next() => NextAsync().GetAwaiter().GetResult();

        int IEditor.GoToIndex(int index) => GoToIndexAsync(index).GetAwaiter().GetResult();
    }

    [PageProperties(Title = "Database Connection", Tooltip = "Specify your database. Enter the database connection details and credentials for the database you want to use. Or, you can use an existing data source by selecting it from the Data Source dropdown.", ImageName = "DatabaseConnectionPage")]
    public class WizardPageDataflowDbInfoAndSharedConnectionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageDataflowDbInfoAndSharedConnectionWPF);

        /// <summary>
        /// Without a hosted control of the expected type, this page refuses to move on.
        /// </summary>
        public override bool CanMoveNext => (editorControl as PageDataflowDbInfoAndSharedConnectionWPF)?.CanMoveNext ?? false;
    }

    [PageProperties(Title = "Email Connection Properties", Tooltip = "", ImageName = "EmailConnectionPage", Width = 900)]
    public class WizardPageDataflowEmailConnection : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SharedEmailConnectionEditorControl);

        public override bool CanMoveNext
        {
            get
            {
                // Unlike the database page, a missing or mismatched control here allows moving on.
                return (editorControl as SharedEmailConnectionEditorControl)?.CanMoveNext ?? true;
            }
        }

        /// <summary>
        /// Other item data types are ignored. The connection's shared name is synced from the
        /// item's Name before the control is told of the change.
        /// </summary>
        protected override void OnActionChanged()
        {
            if (ItemData is not DataflowItemDataSharedEmailConnection dataFlowItemData)
            {
                return;
            }

            dataFlowItemData.EmailConnectInfo.sharedConnectionName = dataFlowItemData.Name;

            if (editorControl is SharedEmailConnectionEditorControl connectionEditorControl)
            {
                connectionEditorControl.OnActionChanged(dataFlowItemData);
            }
        }
    }

    /// <summary>
    /// Wizard page for HTML Builder.
    /// </summary>
    [PageProperties(Title = "HTML Builder Properties", Tooltip = "HTML Builder Properties", ImageName = "MapPage")]
    public class WizardPageHTMLTableWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(HTMLBuilderControlWPF);
            }
        }
    }

    /// <summary>
    /// Wizard page for Text Converter.
    /// </summary>
    [PageProperties(Title = "File System Source Properties", Tooltip = "File System Source Properties", ImageName = "MapPage")]
    public class WizardPageTextConverterWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(TextConverterEditorControlWPF);
        protected TextConverterEditorControlWPF control => editorControl as TextConverterEditorControlWPF;

        public override bool CanMoveNext => true;
    }

    /// <summary>
    /// Wizard page for Start Agent Job.
    /// </summary>
    [PageProperties(Title = "Start Agent Job", Tooltip = "Start Agent Job", ImageName = "MapPage")]
    public class WizardPageAgentCall : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(EditorControlAgentCallWPF);

        public override bool CanMoveNext
        {
            get
            {
                // Reading this property has side effects: an invalid agent path shows a validation
                // box, and a valid one rebuilds the item's layout. An AgentFilePath that is not a
                // FilePath passes null to the validator.
                if (!WizardFilePathValidator.IsValid
            (((ItemData as AiFlowItemDataAgentCall).AgentFilePath as FilePath)?.Path, [FileType.Flow]))
                {
                    InfoBoxWPF.ShowValidation(Messages.PleaseSpecifyAValidAiFlowFilePath.Text);
                    return false;
                }

                ((AiFlowItemDataAgentCall)ItemData).BuildLayout();
                return true;
            }
        }
    }
}
