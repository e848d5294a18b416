/*
 * Edits the layout of a MongoDB source item. RefreshView fills the collection combo box from the
 * source's collection names and selects the stored collection. Choosing another collection fetches
 * JSON with GetJSON, generates the meta from it, and shows the result in layoutEditorControl1. The
 * layout builder's generate option instead opens a sample-text dialog and builds from that sample.
 * CanMoveNext requires a selected collection and resets filter settings when the collection has
 * changed. Event handlers are detached on Unloaded through Clean and attached again on Loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Wizards;
using Selmerel.Controls.DataTransfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for MongoCollectionsMetaEditorWPF.xaml
    /// </summary>
    public partial class MongoCollectionsMetaEditorWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Lets SetItemDataToLayoutBuilderControl be marshalled to the UI thread through
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void SetItemDataDelegate(IHasLayout iHasLayout);
        const string GridMenuName = "FunctionLayoutGridPopupMenu";

        /// <summary>
        /// Static, so it is shared by all instances; it holds the last JSON returned by GetJSON.
        /// </summary>
        private static string _jsonSchema;

        private FormApiLayoutTextEditorWPF _inputTextForm;
        /// <summary>
        /// Holds the collection name that was current before the last combo change. CanMoveNext
        /// clears it after resetting filters.
        /// </summary>
        private string _prevCollection;

        public MongoCollectionsMetaEditorWPF()
        {
            InitializeComponent();
            comboBoxCollection.SelectionChanged += ComboBoxCollection_SelectedIndexChanged;
            layoutEditorControl1.OnLayoutGenerateOptionSelected += LayoutBuilderControl_OnLayoutGenerateOptionSelected;
            // Unloading detaches all handlers attached in the constructor; loading attaches them
            // again.
            Unloaded += OnUnloaded;
            // Loaded first detaches everything, so the handlers the constructor attached are not
            // doubled. For example, after the constructor and a first Loaded, each handler is
            // attached exactly once.
            Loaded += (s, e) =>
            {
                OnUnloaded(s, e);
                comboBoxCollection.SelectionChanged += ComboBoxCollection_SelectedIndexChanged;
                layoutEditorControl1.OnLayoutGenerateOptionSelected += LayoutBuilderControl_OnLayoutGenerateOptionSelected;
                Unloaded += OnUnloaded;
            };
            layoutEditorControl1.ShowFieldErrors = false;
            // Items are StringWrapper objects, so the combo displays their Value.
            comboBoxCollection.DisplayMemberPath = nameof(StringWrapper.Value);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Clean also removes this Unloaded handler; the Loaded lambda adds it back.
            Clean();
        }

        /// <summary>
        /// Reading this property has side effects: it can show an error box and clear filter
        /// settings.
        /// </summary>
        public bool CanMoveNext
        {
            get
            {
                if (string.IsNullOrWhiteSpace(MongoSource?.MongoCollectionName))
                {
                    Selmerel.WindowsControls.InfoBoxWPF.ShowError(Localizable.Messages.MongoCollectionMustBeSelected.Text);
                    return false;
                }

                // For example, _prevCollection "orders" with the current collection "customers"
                // resets the filters once. Clearing _prevCollection stops a second call from
                // resetting again.
                if (!string.IsNullOrWhiteSpace(_prevCollection) && _prevCollection != MongoSource.MongoCollectionName)
                {
                    ResetFilters();
                    _prevCollection = null;
                }

                return true;
            }
        }

        /// <summary>
        /// This is null whenever Action is not a MongoDB source, which every member guards against.
        /// </summary>
        DataflowItemDataSourceMongoDb MongoSource => Action as DataflowItemDataSourceMongoDb;

        public void Clean()
        {
            layoutEditorControl1.OnLayoutGenerateOptionSelected -= LayoutBuilderControl_OnLayoutGenerateOptionSelected;
            comboBoxCollection.SelectionChanged -= ComboBoxCollection_SelectedIndexChanged;
            Unloaded -= OnUnloaded;
        }

        /// <summary>
        /// Reset filter settings - these aren't valid after collection is changed
        /// </summary>
        private void ResetFilters()
        {
            if (MongoSource == null) return;

            MongoSource.FilterExpressionText = string.Empty;
            MongoSource.SortKeys = new SortKeyList();
            MongoSource.SkipDocument = 0;
            MongoSource.DocumentLimit = 0;
        }

        protected override void RefreshView()
        {
            try
            {
                var itemData = Action as IHasLayout;
                var mongo = MongoSource;
                if (itemData == null && mongo == null)
                    return;

                if (mongo != null)
                {
                    // The list is rebuilt from the source on each refresh, with each name wrapped
                    // so that DisplayMemberPath can bind to it.
                    comboBoxCollection.ItemsSource = mongo.GetCollectionNames().Select(item => new StringWrapper(item)).ToArray();

                    // Selecting the stored name raises SelectionChanged, but that handler ignores
                    // a name equal to MongoCollectionName, so no regeneration happens.
                    foreach (var item in comboBoxCollection.Items)
                    {
                        if ((item as StringWrapper)?.Value == mongo.MongoCollectionName)
                        {
                            comboBoxCollection.SelectedItem = item;
                            break;
                        }
                    }

                    // Removing before adding keeps a single subscription, however often
                    // RefreshView runs.
                    layoutEditorControl1.MetaModified -= LayoutBuilderControl_MetaModified;
                    layoutEditorControl1.MetaModified += LayoutBuilderControl_MetaModified;

                    layoutEditorControl1.IsReadOnlyMode = false;
                    layoutEditorControl1.SetFieldLengthType = true;
                    layoutEditorControl1.SkipSort = true;
                    layoutEditorControl1.IsOutputLayout = false;

                    var collectionName = (comboBoxCollection.SelectedItem as StringWrapper)?.Value;

                    // When no combo item matches, the stored name is set to that empty value. The
                    // output layout is then replaced with one built from an empty MetaObject named
                    // after the source.
                    if (string.IsNullOrEmpty(collectionName))
                    {
                        mongo.MongoCollectionName = collectionName;
                        var metaStructure = new MetaObject() { Name = mongo.Name };
                        mongo.OutputLayout = mongo.CreateLayout(metaStructure);
                    }

                    // Layout and OutputLayout then refer to the same layout object.
                    mongo.Layout = mongo.OutputLayout;

                    itemData = mongo;
                }

                layoutEditorControl1.ShowTreeVisibilityCommand = true;
                layoutEditorControl1.ShowTreeVisibilityCommand = true;
                layoutEditorControl1.TreeVisible = true;
                layoutEditorControl1.ItemData = itemData;
                layoutEditorControl1.DesignerContext = DesignerContext;

                SetItemDataToLayoutBuilderControl(itemData);
            }
            catch (Exception ex)
            {
                // Failures such as listing collection names are shown to the user rather than
                // propagated.
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The selected option is not inspected; every option opens the sample-text dialog.
        /// </summary>
        private Task LayoutBuilderControl_OnLayoutGenerateOptionSelected(LayoutGenerateOption layoutGenerateOption)
        {
            try
            {
                // Without a collection there is no name to pass to GenerateMeta, so the dialog is
                // not shown.
                if (string.IsNullOrEmpty(MongoSource?.MongoCollectionName))
                {
                    InfoBoxWPF.ShowMessage(Localizable.Messages.MongoCollectionMustBeSelected.Text);
                    return Task.CompletedTask;
                }

                _inputTextForm = new FormApiLayoutTextEditorWPF()
                {
                    LayoutSampleText = MongoSource?.SampleText ?? string.Empty
                };

                _inputTextForm.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                _inputTextForm.ShowDialog();

                // Only a true DialogResult stores the edited sample and rebuilds the layout;
                // otherwise the source stays unchanged.
                if (_inputTextForm.DialogResult && MongoSource != null)
                {
                    MongoSource.SampleText = _inputTextForm.LayoutSampleText;
                    BuildLayout(MongoSource);
                }
            }
            catch (Exception exception)
            {
                WindowsControls.InfoBoxWPF.ShowError(exception);
            }

            return Task.CompletedTask;
        }

        private void BuildLayout(DataflowItemDataSourceMongoDb mongo)
        {
            // An empty string stands in for a null collection name.
            mongo.GenerateMeta(mongo.SampleText, mongo.MongoCollectionName ?? string.Empty);
            mongo.Layout = mongo.OutputLayout;
            SetItemDataToLayoutBuilderControl(mongo);
        }

        private void SetItemDataToLayoutBuilderControl(IHasLayout iHasLayout)
        {
            // Called off the UI thread, the method re-invokes itself synchronously on the
            // dispatcher thread and then returns.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new SetItemDataDelegate(SetItemDataToLayoutBuilderControl), iHasLayout);
                return;
            }

            layoutEditorControl1.ItemData = iHasLayout;
        }

        /// <summary>
        /// Builds a new popup menu from clones of the grid's menu links, adds a
        /// CopyThisValueToAllFields link, and registers the menu with the IDE bar manager. Each
        /// call creates and registers another menu, and a null grid yields null.
        /// </summary>
        private global::Selmerel.IDE.PopupMenuBase BuildMenu(global::Selmerel.WindowsControls.SelmerelDataGridWpf dataGridView)
        {
            if (dataGridView == null) return null;

            var menu = dataGridView.GetPopupMenu();

            var newMenu = global::Selmerel.IDE.PopupMenuBase.CreateInstance(GridMenuName, IDE.IdeManager.Instance);

            foreach (var link in menu.CommandLinks)
            {
                newMenu.CommandLinks.Add(link.Clone());
            }

            var toolBarBuilder = new IDE.ToolBarBuilderBase();

            toolBarBuilder.AddPopupMenuLink(newMenu.CommandLinks, typeof(Selmerel.TransferControls.CopyThisValueToAllFields), true);

            IDE.IdeManager.Instance.BarManager.PopupMenus.Add(newMenu);

            return newMenu;
        }

        public List<UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink> GetPageCommands()
        {
            var commands = new List<UserInterface.Interfaces.CommandLinks.ISelmerelBarCommandLink>();

            // The list stays empty when the editor has no commands.
            if (layoutEditorControl1.Commands != null)
            {
                commands.AddRange(layoutEditorControl1.Commands);
            }

            return commands;
        }

        private void ComboBoxCollection_SelectedIndexChanged(object sender, EventArgs e)
        {
            var collectionName = (comboBoxCollection.SelectedItem as StringWrapper)?.Value;

            // The handler acts only for a non-empty name that differs from the stored one. The old
            // name is kept so that CanMoveNext can detect the change and reset filters.
            if (MongoSource != null && MongoSource.MongoCollectionName != collectionName && !string.IsNullOrEmpty(collectionName))
            {
                _prevCollection = MongoSource.MongoCollectionName;

                MongoSource.MongoCollectionName = collectionName;

                // The JSON returned here serves as the sample for GenerateMeta.
                _jsonSchema = MongoSource.GetJSON();

                MongoSource.GenerateMeta(_jsonSchema, MongoSource.MongoCollectionName);
                MongoSource.Layout = MongoSource.OutputLayout;
                SetItemDataToLayoutBuilderControl(MongoSource);
            }
        }

        protected void LayoutBuilderControl_PopupMenuRequested(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var dataGridView = sender as global::Selmerel.WindowsControls.SelmerelDataGridWpf;

            var newMenu = BuildMenu(dataGridView);

            newMenu.Show(dataGridView);
        }

        private void LayoutBuilderControl_MetaModified(object sender, EventArgs e)
        {
            // Only a LayoutEditorControlWPF sender with item data is handled.
            var itemData = (sender as LayoutEditorControlWPF)?.ItemData;
            if (itemData is null)
                return;

            if (itemData is DataflowItemDataSourceMongoDb mongoItemData && MongoSource != null)
            {
                var schema = mongoItemData.Layout.Meta.ToSchema();

                schema.PerformPostLoad();
            }
        }
    }
}
