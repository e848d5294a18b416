/*
 * Hosts a layout builder inside an OK/Cancel dialog so a user can shape a region layout, starting
 * from an empty record layout, and accept it only after it passes validation. The constructor
 * builds the toolbar and the cache check box and attaches the item data. Loaded then fills the
 * toolbar with three layout wizard commands bound to the builder and subscribes to its popup-menu
 * requests, and Unloaded removes that subscription. The grid popup menu is copied once into the
 * IDE bar manager under a fixed name and reused afterwards. On OK, sibling region names must be
 * unique, and the top level must have referenced regions and no fields, before the base handler
 * runs.
 */
using System.Linq;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.UiSupport;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Selmerel.TransferControls
{
    public partial class SelmerelNorthStarSchemaWizardWPF : OKCancelDialogFormWPF
    {
        private UserInterface.WPFWrappers.BarControls.WPFToolbar _toolBarCommands;
        /// <summary>
        /// The check box is created in code rather than in markup and placed in the bottom panel by
        /// InitializeComponents.
        /// </summary>
        private CheckBox CheckBoxUseCachedJson;
        /// <summary>
        /// This is the name under which the copied grid popup menu is registered in the shared bar
        /// manager.
        /// </summary>
        private readonly string _gridMenuName = Localizable.Strings.ExportLayoutEditor1;
        
        public SelmerelNorthStarSchemaWizardWPF()
        {
            InitializeComponent();
            BuildToolBar();
            BuildCheckBox();
            Loaded += SelmerelNorthStartSchemaWizardWPF_Loaded;
            Unloaded += SelmerelNorthStartSchemaWizardWPF_Unloaded;
            BuildItemData();
            Icon = WindowsControls.IconManager.GetIcon(Localizable.Images.AISchemaWizardIcon);
        }

        /// <summary>
        /// This is null when the builder control is not set, and it is the value the OK validations
        /// receive.
        /// </summary>
        public BaseLayout Layout => LayoutBuilderControl?.ItemData.Layout;
        
        private void BuildCheckBox()
        {
            CheckBoxUseCachedJson = new CheckBox
            {
                VerticalAlignment = VerticalAlignment.Center,
                IsChecked = true,
                Margin = new Thickness(5)
            };
            DockPanel.SetDock(CheckBoxUseCachedJson, Dock.Left);
        }
        protected override void InitializeComponents()
        {
            base.InitializeComponents();
            // Expects the check box created by BuildCheckBox.
            panelBotom.Children.Add(CheckBoxUseCachedJson);
        }

        public bool UseCacheJsons
        {
            // An indeterminate (null) check state reads as false.
            get => CheckBoxUseCachedJson.IsChecked == true;
            set => CheckBoxUseCachedJson.IsChecked = value;
        }

        private void SelmerelNorthStartSchemaWizardWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            // Pairs with the subscription made in the Loaded handler.
            LayoutBuilderControl.PopupMenuRequested -= LayoutBuilderControl_PopupMenuRequested;
        }

        private void BuildToolBar()
        {
            // The toolbar is created once and docked at the top of the container panel, but the
            // bar manager is assigned on every call.
            if (_toolBarCommands == null)
            {
                _toolBarCommands =
                    SelmerelToolbar.CreateInstance() as UserInterface.WPFWrappers.BarControls.WPFToolbar;

                ContainerPanel.Children.Insert(0, _toolBarCommands);
                DockPanel.SetDock(_toolBarCommands, Dock.Top);
            }

            _toolBarCommands.BarManager = IdeManager.Instance.BarManager;
        }

        private void BuildItemData()
        {
            // The builder starts with the empty record layout from BuildRecordLayout, which
            // SetLayout can replace later.
            var itemData = new SelmerelNorthStarModelSchemaItemData
            {
                Layout = BuildRecordLayout(),
                Name = null,
            };

            LayoutBuilderControl.ItemData = itemData;
            LayoutBuilderControl.Name = "LayoutBuilderControl";
            LayoutBuilderControl.SetFieldLengthType = false;
            LayoutBuilderControl.ShowContextMenu = true;
            LayoutBuilderControl.ShowTreeVisibilityCommand = false;
            LayoutBuilderControl.SkipSort = false;
            LayoutBuilderControl.TabIndex = 5;
            LayoutBuilderControl.Title = null;
            LayoutBuilderControl.TreeHeading = Localizable.Controls.ReportMiningBrowser_navigationPaneReportBrowser_Text;
            LayoutBuilderControl.TreeVisible = true;
        }

        private RecordLayout BuildRecordLayout()
        {
            // The result is an empty, unsaved record named Record, marked dirty, with zero-tick
            // creation and update times.
            var result = new RecordLayout
            {
                CreatedBy = null,
                CreateDtTm = new DateTime(0L),
                Description = "",
                DirtyHashCode = null,
                Id = 0L,
                IsDirty = true,
                IsFolder = false,
                IsHierarchicalFile = false,
                IsNewRecord = false,
                LayoutBuildingOptions = BuildLayoutBuildOptions(),
                LayoutSpecInfo = null,
                Name = "Record",
                Parent = null,
                ReaderOptions = null,
                SupportsGridMapping = true,
                SupportsQuickStats = true,
                SupportsSourcePreview = true,
                SuppressLayoutBuilding = false,
                UpdatedBy = null,
                UpdateDtTm = new DateTime(0L),
                WriterOptions = null,
            };

            return result;
        }

        private LayoutBuildingOptions BuildLayoutBuildOptions()
        {
            // The options select loading a persisted file in source-default mode and leave every
            // path and source null.
            var result = new LayoutBuildingOptions
            {
                DataflowSourceMetaname = null,
                DbInfo = null,
                LayoutBuildingDefaultMode = LayoutBuildingDefaultMode.SourceDefault,
                LayoutBuildingProcess = LayoutBuildingProcess.LoadPersistedFile,
                Setting = null,
                SourceDataFlowpath = null,
                SourceSampleFilePathpath = null,
                SourceSettingpath = null,
                SourceSpecFilepath = null
            };

            return result;
        }

        private void LayoutBuilderControl_PopupMenuRequested(object sender, MouseButtonEventArgs e)
        {
            var dataGrid = sender as SelmerelDataGridWpf;

            // When the sender is not a data grid and the menu was never built, there is no menu
            // to show.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_gridMenuName) && dataGrid != null)
            {
                BuildMenu(dataGrid);
            }

            // Shows the cached menu whether it was just built or registered by an earlier request.
            // With a non-grid sender, the target passed to Show is null.
            if (IdeManager.Instance.BarManager.PopupMenus.Contains(_gridMenuName))
            {
                ((PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_gridMenuName]).Show(dataGrid);
            }
        }

        private void BuildMenu(SelmerelDataGridWpf dataGridView)
        {
            // Copies the grid's own popup menu by cloning each command link into a new menu, then
            // registers the copy so later requests reuse it.
            var popupMenuBase = dataGridView.GetPopupMenu();
            var copy = PopupMenuBase.CreateInstance(_gridMenuName, IdeManager.Instance);
            foreach (var command in popupMenuBase.CommandLinks)
            {
                copy.CommandLinks.Add(command.Clone());
            }

            IdeManager.Instance.BarManager.PopupMenus.Add(copy);
        }

        private void FillToolbar()
        {
            var commandContainer = GetCommandLinks();

            // The command links are created before this check, so their commands are instantiated
            // even when there is no toolbar.
            if (_toolBarCommands == null)
            {
                return;
            }

            foreach (var command in commandContainer)
            {
                // Each command is registered with the bar manager as well as linked on the
                // toolbar.
                _toolBarCommands.BarManager.Commands.Add(command.CommandCore);
                _toolBarCommands.CommandLinks.Add(command);
            }
        }

        public void SetLayout(BaseLayout layout)
        {
            // A null layout is ignored, and the current one stays in place.
            if (layout == null)
            {
                return;
            }

            LayoutBuilderControl.ItemData.Layout = layout;
            // The control is told to refresh after its item data layout is replaced.
            LayoutBuilderControl.RefreshItemDataLayout();
        }

        protected void SelmerelNorthStartSchemaWizardWPF_Loaded(object? sender, EventArgs e)
        {
            FillToolbar();
            LayoutBuilderControl.PopupMenuRequested += LayoutBuilderControl_PopupMenuRequested;
        }

        private IEnumerable<ISelmerelBarCommandLink> GetCommandLinks()
        {
            // The three wizard commands appear on the toolbar in this order: build from artifact,
            // build from JSON, export layout to JSON.
            var commandContainer = new List<ISelmerelBarCommandLink>
            {
                CreateCommandLink(typeof(LayoutWizardBuildFromArtifact)),
                CreateCommandLink(typeof(LayoutWizardBuildFromJson)),
                CreateCommandLink(typeof(LayoutWizardExportLayoutToJson)),
            };
            return commandContainer;
        }
        
        private ISelmerelBarCommandLink CreateCommandLink(Type commandType)
        {
            var command = CreateCommand(commandType);
            return MakeLink(command);
        }
        
        private ISelmerelBarCommandLink MakeLink(LayoutWizardCommandBase command)
        {
            // A null command gets an empty button text.
            var container = new ToolBarButtonCommand(command)
            {
                Text = command?.MenuItemText ?? string.Empty
            };

            return container.CreateCommandLink();
        }

        private LayoutWizardCommandBase CreateCommand(Type commandClass)
        {
            // The type needs a public parameterless constructor and must derive from
            // LayoutWizardCommandBase, or CreateInstance or the cast throws.
            var command = (LayoutWizardCommandBase)Activator.CreateInstance(commandClass);

            if (command != null)
            {
                // Binds the command to this dialog's layout builder so it acts on the layout being
                // edited.
                command.LayoutEditorControl = LayoutBuilderControl;
            }

            return command;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // The name check runs first. Because it accepts a null layout, a null layout is
            // reported by the conformance check instead.
            if (!ValidateChildNames(Layout))
            {
                WindowsControls.InfoBoxWPF.ShowMessage(
                    Localizable.Messages.DuplicateRegionNamesDetected_PleaseEnsureEachRegionHasAUniqueName.Text);
                return;
            }
            
            if (!ValidateLayout(Layout))
            {
                WindowsControls.InfoBoxWPF.ShowMessage(
                    Localizable.Messages.LayoutDoesNotConformWithTheSupportLayoutForP0.Text);
                return;
            }

            // Only a layout that passes both checks reaches the base OK handling.
            base.bitmapButtonOK_Click(sender, e);
        }

        private bool ValidateChildNames(BaseLayout userLayout)
        {
            if (userLayout == null)
            {
                return true;
            }

            // One list per layout holds the names of both referenced and child regions, so names
            // must be unique across both kinds among direct children only. For example, Referenced
            // A and B with Child A fails, while A nested under A passes.
            List<string> childNames = new();

            for (int i = 0; i < userLayout.Referenced.Count; i++)
            {
                if (childNames.Contains(userLayout.Referenced[i].Name))
                {
                    return false;
                }
                
                childNames.Add(userLayout.Referenced[i].Name);

                // Each region's own children are checked recursively, depth first, stopping at the
                // first duplicate.
                if (!ValidateChildNames(userLayout.Referenced[i]))
                {
                    return false;
                }
            }
            
            for (int i = 0; i < userLayout.Children.Count; i++)
            {
                if (childNames.Contains(userLayout.Children[i].Name))
                {
                    return false;
                }
                
                childNames.Add(userLayout.Children[i].Name);

                if (!ValidateChildNames(userLayout.Children[i]))
                {
                    return false;
                }
            }
            
            return true;
        }

        private bool ValidateLayout(BaseLayout userLayout)
        {
            if (userLayout == null)
            {
                return false;
            }

            // The top level must have at least one referenced region and no fields. For example, 2
            // referenced regions and 0 fields passes, while any field fails.
            var result = userLayout.Referenced.Count != 0 && userLayout.Fields.Count <= 0;
            return result;
        }

        protected override void LocalizeStringsAfterLoading()
        {
            base.LocalizeStringsAfterLoading();

            // The OK button is relabelled after the base localization runs.
            bitmapButtonOK.Content = Localizable.Controls.BuildUsingAi;
            CheckBoxUseCachedJson.Content =
                Localizable.Controls.CheckBoxTextAiPoweredDataExtractionCache;
        }
    }
    
    /// <summary>
    /// Item data for the builder that only holds a name and a layout. Its build and refresh methods
    /// are empty, GetLayout ignores its path and returns Layout, and only the actual and
    /// substituted null value field properties are offered.
    /// </summary>
    internal class SelmerelNorthStarModelSchemaItemData : IHasLayout, Core.INamed, ISupportsFieldEditor, IRefreshesLayout, ISupportsBuildingLayouts
    {
        public string Name { get; set; }
        public BaseLayout Layout { get; set; } = new RecordLayout();
        public FieldPropertyTypes[] SupportedFieldProperties =>
        [
            FieldPropertyTypes.ActualNullValue,
            FieldPropertyTypes.SubstitutedNullValue
        ];
        /// <summary>
        /// A new array of all data types is built on each read.
        /// </summary>
        public IReadOnlyList<Core.DataType> SupportedDataTypes => Core.DataTypeExtensionMethods.AllTypes.ToArray();

        public void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Smart)
        {
        }

        public async Task BuildLayoutAsync(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Smart)
        {
        }

        public BaseLayout GetLayout(string objectPath)
        {
            return Layout;
        }

        public bool SupportsTreeLayout => false;
        public bool IsDestination => false;
        public bool RefreshEnabled => true;
        public LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Dynamic;

        /// <summary>
        /// Reports success without doing any work.
        /// </summary>
        public bool RefreshDependent()
        {
            return true;
        }

        public void RefreshItemDataLayout(IFlowContext context)
        {
        }
    }
}
