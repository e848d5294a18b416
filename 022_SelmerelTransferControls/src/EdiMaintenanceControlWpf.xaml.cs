/*
 * Provides a WPF maintenance view for an EDI repository. A dialect and version picker chooses the
 * EdiPersister, and four tabs list messages, segments, composite elements and elements; the item
 * selected in the active tab is loaded into CurrentInstance and shown in a type-specific editor.
 * Control flows through selection events: the dialect combo fills the versions, the versions combo
 * builds a new persister and marks every tab for reload, a tab switch repopulates its list, and a
 * list selection loads the item after offering to save unsaved edits. The string in _itemType,
 * taken from the selected tab's Tag, decides which list, loader and editor each switch uses. An
 * XML snapshot taken at load time is the baseline for the dirty check, and the body group box
 * stays disabled until CustomRepositoryPath is assigned.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using System.Linq;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public partial class EdiMaintenanceControlWpf : BaseControl_WPF
    {
        /// <summary>
        /// List entry whose instance is loaded. Save also sets it to describe the saved item, so
        /// the following list reload can find and reselect that item by Name and RepositoryType.
        /// </summary>
        private EdiItemInfo _currentItemInfo;
        /// <summary>
        /// Key of the active tab. It starts as the Messages tab's Tag and must equal one of the Tag
        /// strings set in the constructor, because every switch below matches on these literals.
        /// </summary>
        private string _itemType = "Messages";
        private EdiPersister _ediPersister;
        private FilePath _customRepositoryPath;
        /// <summary>
        /// This flag and the other three ...PendingRefresh fields make LoadList reload a tab's list
        /// from the persister the next time that tab is shown, even when the list is not empty. The
        /// versions combo sets all four, and an editor's ElementCreated event sets this one.
        /// </summary>
        private bool _elementsTabPendingRefresh;
        /// <summary>
        /// XML of CurrentInstance taken right after loading; CheckIfDirty compares the current XML
        /// against it to detect unsaved edits.
        /// </summary>
        private string _currentInstanceXml = string.Empty;
        private bool _compositeElementsTabPendingRefresh;
        private bool _messagesTabPendingRefresh;
        /// <summary>
        /// True while a tab switch repopulates its list, so selection events raised by that work do
        /// not start another tab switch.
        /// </summary>
        private bool _modifiedByRefresh;
        /// <summary>
        /// True while Init fills the dialect combo, so the chain of combo handlers it sets off does
        /// not reload lists.
        /// </summary>
        private bool _modifiedByInit;
        private bool _segmentsTabPendingRefresh;
        /// <summary>
        /// Last editors created for each kind. SetRefreshFlags uses them to tell an editor that its
        /// combo needs reloading after a dependent item type was saved.
        /// </summary>
        private EdiNodeMetaEditorWpf _ediCompositeElementEditorControl;
        private EdiMessageEditorWpf _ediMessageEditorControl;
        private EdiSegmentEditorWpf _ediSegmentEditorControl;
        
        public EdiMaintenanceControlWpf()
        {
            InitializeComponent();
            
            // These tags are the keys read into _itemType and matched by the switches in
            // HandleCurrentItemChanged, RefreshView and LoadList.
            TabPageMessages.Tag = "Messages";
            TabPageEdiCompositeElements.Tag = "CompositeElements";
            TabPageEdiSegments.Tag = "Segments";
            TabPageEdiElements.Tag = "Elements";     
            
            // Handlers are attached before Init, so selecting the first dialect runs the combo
            // handlers, which set Dialect and Version and fill the versions list.
            AddEventHandlers();
            BuildToolbar();
            Init();

            // Each tick asks the IDE manager to re-evaluate which toolbar command links are
            // enabled.
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }        

        public FilePath CustomRepositoryPath
        {
            get => _customRepositoryPath;
            // Assigning a path rebuilds the persister for the current dialect and version and
            // reloads the active tab.
            set
            {
                _customRepositoryPath = value;
                HandleFilePathCHange();
            }
        }
        

        internal bool CanGenerateTestData => CurrentInstance is EdiMessage;

        /// <summary>
        /// Only items from the Custom repository can be deleted; with no current instance the
        /// result is false.
        /// </summary>
        public bool CanDelete =>
            CurrentInstance == null ? false : ((EdiBase) CurrentInstance).Repository == EdiRepositoryType.Custom;

        /// <summary>
        /// Set from the dialects combo selection and passed to every new EdiPersister.
        /// </summary>
        public string Dialect { get; private set; }

        /// <summary>
        /// Set from the versions combo selection; null when that combo has no selection.
        /// </summary>
        public string Version { get; private set; }

        private void Timer_Tick(object sender, EventArgs e)
        {
            IdeManager.Instance.RefreshEnabledDisabled(SelmerelToolbar.CommandLinks);
        }

        private void Init()
        {
            // The flag makes RefreshList a no-op while selecting the first dialect cascades into
            // FillVersions and the versions handler.
            _modifiedByInit = true;
            // The body stays disabled until CustomRepositoryPath is set, because no persister is
            // built before a path exists.
            GroupBoxBody.IsEnabled = false;
            FillDialects();
            ComboBoxDialects.SelectedItem = Dialect;
            _modifiedByInit = false;
        }

        private void BuildToolbar()
        {
            var builder = new EdiMenuBuilder(this);
            builder.BuildToolbar(SelmerelToolbar);
        }

        private void FillVersions()
        {
            // Without a dialect, the versions list keeps its previous items.
            if (string.IsNullOrWhiteSpace(Dialect))
                return;

            ComboBoxVersions.ItemsSource = EdiPersister.GetDialectInfo(Dialect).Versions.Cast<object>().ToArray();
            // Selecting the first version raises the versions handler, which rebuilds the
            // persister and flags all tabs for reload.
            ComboBoxVersions.SelectedIndex = 0;
        }

        private void FillDialects()
        {
            ComboBoxDialects.ItemsSource = EdiPersister.GetDialectList().Cast<object>()
                .ToArray();
            // With no dialects a message is shown and the combo keeps no selection, so Dialect and
            // Version stay unset.
            if (ComboBoxDialects.Items.Count == 0)
            {
                InfoBoxWPF.ShowMessage(Localizable.Messages.EDIRepositoriesNotFound.Text);
                return;
            }

            // Raises the dialect handler, which sets Dialect and fills the versions.
            ComboBoxDialects.SelectedIndex = 0;
        }

        private void AddEventHandlers()
        {
            ComboBoxDialects.SelectionChanged += comboBoxDialects_SelectedIndexChanged;
            ComboBoxVersions.SelectionChanged += comboBoxVersions_SelectedIndexChanged;
            TabControl.SelectionChanged += tabControl_TabIndexChanged;
            ListBoxMessages.SelectionChanged += listBoxMessages_SelectedValueChanged;
            ListBoxSegments.SelectionChanged += listBoxSegments_SelectedValueChanged;
            ListBoxCompositeElements.SelectionChanged += listBoxCompositeElements_SelectedValueChanged;
            ListBoxElements.SelectionChanged += listBoxElements_SelectedValueChanged;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Detaches the selection handlers while the control is out of the visual tree and arms a
        /// one-shot Loaded handler that re-attaches them. AddEventHandlers also re-subscribes
        /// Unloaded, so the cycle repeats on every unload and reload.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= OnUnloaded;
            Loaded += OnReloaded;
            ComboBoxDialects.SelectionChanged -= comboBoxDialects_SelectedIndexChanged;
            ComboBoxVersions.SelectionChanged -= comboBoxVersions_SelectedIndexChanged;
            TabControl.SelectionChanged -= tabControl_TabIndexChanged;
            ListBoxMessages.SelectionChanged -= listBoxMessages_SelectedValueChanged;
            ListBoxSegments.SelectionChanged -= listBoxSegments_SelectedValueChanged;
            ListBoxCompositeElements.SelectionChanged -= listBoxCompositeElements_SelectedValueChanged;
            ListBoxElements.SelectionChanged -= listBoxElements_SelectedValueChanged;
        }

        private void OnReloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= OnReloaded;
            AddEventHandlers();
        }

        /// <summary>
        /// SelectedIndex is -1 when the list is cleared or its ItemsSource replaced; such changes
        /// must not load anything.
        /// </summary>
        private void listBoxElements_SelectedValueChanged(object sender, EventArgs e)
        {
            if (ListBoxElements.SelectedIndex == -1)
                return;

            SelectElement();
        }

        /// <summary>
        /// Offers to save the previous item, then makes the selected list entry current and loads
        /// it. HandleCurrentItemChanged loads according to _itemType, not according to the list
        /// that raised the event.
        /// </summary>
        private void SelectElement()
        {
            if (_currentItemInfo != null &&
                _currentItemInfo == (EdiItemInfo) ListBoxMessages.SelectedItem)
                return;

            // CheckIfDirty must run before _currentItemInfo is replaced, because it compares
            // against the instance that is still loaded.
            CheckIfDirty();
            _currentItemInfo = (EdiItemInfo) ListBoxElements.SelectedItem;
            HandleCurrentItemChanged();
        }

        private void listBoxCompositeElements_SelectedValueChanged(object sender, EventArgs e)
        {
            if (ListBoxCompositeElements.SelectedIndex == -1)
                return;

            SelectCompositeElement();
        }

        private void SelectCompositeElement()
        {
            if (_currentItemInfo != null &&
                _currentItemInfo == (EdiItemInfo) ListBoxMessages.SelectedItem)
                return;

            CheckIfDirty();
            _currentItemInfo = (EdiItemInfo) ListBoxCompositeElements.SelectedItem;
            HandleCurrentItemChanged();
        }

        private void listBoxSegments_SelectedValueChanged(object sender, EventArgs e)
        {
            if (ListBoxSegments.SelectedIndex == -1)
                return;

            SelectSegment();
        }

        private void SelectSegment()
        {
            if (_currentItemInfo != null &&
                _currentItemInfo == (EdiItemInfo) ListBoxMessages.SelectedItem)
                return;

            CheckIfDirty();
            _currentItemInfo = (EdiItemInfo) ListBoxSegments.SelectedItem;
            HandleCurrentItemChanged();
        }

        private void listBoxMessages_SelectedValueChanged(object sender, EventArgs e)
        {
            if (ListBoxMessages.SelectedIndex == -1)
                return;

            SelectMessage();
        }

        private void SelectMessage()
        {
            if (_currentItemInfo != null &&
                _currentItemInfo == (EdiItemInfo) ListBoxMessages.SelectedItem)
                return;

            CheckIfDirty();
            _currentItemInfo = (EdiItemInfo) ListBoxMessages.SelectedItem;
            HandleCurrentItemChanged();
        }

        /// <summary>
        /// Selector.SelectionChanged is a bubbling routed event, so selection changes of child
        /// selectors inside the tab control also reach this handler. When the selected tab's Tag
        /// still equals _itemType, the tab did not change and nothing happens.
        /// </summary>
        private void tabControl_TabIndexChanged(object sender, EventArgs e)
        {
            if (_modifiedByRefresh || _itemType == (string) (TabControl.SelectedItem as TabItem)?.Tag)
            {
                return;
            }

            // Guards against re-entry while PopulateCurrentTab changes list selections.
            _modifiedByRefresh = true;
            CheckIfDirty();
            // Clearing the current entry makes the new tab's list select its first item instead of
            // looking for a match from another item type.
            _currentItemInfo = null;
            PopulateCurrentTab();
            _modifiedByRefresh = false;
        }

        /// <summary>
        /// Reads the active tab's Tag into _itemType and loads that tab's list. A CPException from
        /// the persister is shown to the user instead of propagating.
        /// </summary>
        private void PopulateCurrentTab(bool forceRefresh = false)
        {
            _itemType = (string) (TabControl.SelectedItem as TabItem)?.Tag;
            try
            {
                LoadList(forceRefresh);
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Compares the XML of CurrentInstance with the snapshot taken at load and asks the user to
        /// save if they differ. Yes saves and returns true; No only clears _currentItemInfo and
        /// leaves the edits unsaved. Without a current instance or list entry, it returns false
        /// without asking.
        /// </summary>
        private bool CheckIfDirty()
        {
            if (CurrentInstance != null && _currentItemInfo != null &&
                XmlConverter.GetXml(CurrentInstance) != _currentInstanceXml)
            {
                if (InfoBoxWPF.ShowYesNo(Localizable.Messages
                        .CurrentitemhasunsavedchangesDoyouwanttosavethesechanges.Text) ==
                    MessageBoxResult.Yes)
                {
                    Save();
                    return true;
                }

                _currentItemInfo = null;
            }

            return false;
        }

        /// <summary>
        /// Dispatches on _itemType; an unknown type loads nothing.
        /// </summary>
        private void HandleCurrentItemChanged()
        {
            switch (_itemType)
            {
                case "Messages":
                    LoadCurrentMessage();
                    break;

                case "Segments":
                    LoadCurrentSegment();
                    break;

                case "CompositeElements":
                    LoadCurrentCompositeElement();
                    break;

                case "Elements":
                    LoadCurrentElement();
                    break;
            }
        }

        /// <summary>
        /// Loads the element named by _currentItemInfo from its repository and snapshots its XML.
        /// With no persister, CurrentInstance becomes null.
        /// </summary>
        private void LoadCurrentElement()
        {
            try
            {
                CurrentInstance = _ediPersister?.LoadElement(_currentItemInfo.Name, _currentItemInfo.RepositoryType);
                _currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void LoadCurrentCompositeElement()
        {
            try
            {
                CurrentInstance = _ediPersister?.LoadCompositeElement(_currentItemInfo.Name,
                    _currentItemInfo.RepositoryType,
                    false);
                _currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void LoadCurrentSegment()
        {
            try
            {
                CurrentInstance = _ediPersister?.LoadSegment(_currentItemInfo.Name, Version,
                    _currentItemInfo.RepositoryType, false);
                _currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        private void LoadCurrentMessage()
        {
            try
            {
                // Messages pass the persister's own Version, whereas segments pass the Version
                // property taken from the combo.
                CurrentInstance = _ediPersister?.LoadMessage(_currentItemInfo.Name, _ediPersister.Version,
                    _currentItemInfo.RepositoryType,
                    false);
                _currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

        /// <summary>
        /// Builds a fresh editor for the current item type on each refresh, replacing the previous
        /// editor in the presenter.
        /// </summary>
        protected override void RefreshView()
        {
            switch (_itemType)
            {
                case "Messages":
                    ShowMessage();
                    break;

                case "Segments":
                    ShowSegment();
                    break;

                case "CompositeElements":
                    ShowCompositeElement();
                    break;

                case "Elements":
                    ShowElement();
                    break;
            }
        }

        private void ShowMessage()
        {
            var control = new EdiMessageEditorWpf();
            _ediMessageEditorControl = (EdiMessageEditorWpf) ShowEditor(control);
        }

        private void ShowSegment()
        {
            var control = new EdiSegmentEditorWpf();
            _ediSegmentEditorControl = (EdiSegmentEditorWpf) ShowEditor(control);
            // Removing before adding keeps a single subscription. A created element marks the
            // Elements tab for reload, so the new element appears in its list.
            _ediSegmentEditorControl.ElementCreated -= EdiSegmentEditorControlControlElementCreated;
            _ediSegmentEditorControl.ElementCreated += EdiSegmentEditorControlControlElementCreated;
        }

        private void EdiSegmentEditorControlControlElementCreated(object sender, EventArgs e)
        {
            _elementsTabPendingRefresh = true;
        }

        private void ShowCompositeElement()
        {
            var control = new EdiNodeMetaEditorWpf();
            _ediCompositeElementEditorControl = (EdiNodeMetaEditorWpf) ShowEditor(control);
            // The composite element editor reports created elements through the same handler.
            _ediCompositeElementEditorControl.ElementCreated -= EdiSegmentEditorControlControlElementCreated;
            _ediCompositeElementEditorControl.ElementCreated += EdiSegmentEditorControlControlElementCreated;
        }

        private void ShowElement()
        {
            var control = new EdiElementEditorWPF
            {
                EdiPersister = _ediPersister
            };
            ShowEditor(control);
        }

        /// <summary>
        /// Places the editor in the presenter, hands it the shared persister and the current
        /// instance, and titles the presenter with the instance name. CurrentInstance must
        /// implement INamed and the editor IControlHasEdiPersister, or the casts throw.
        /// </summary>
        private BaseControl_WPF ShowEditor(BaseControl_WPF editor)
        {
            EditingElementPresenter.Content = editor;
            ((IControlHasEdiPersister) editor).EdiPersister = _ediPersister;
            editor.CurrentInstance = CurrentInstance;
            EditingElementPresenter.Header = $"Editing <{((INamed) CurrentInstance).Name}>";
            return editor;
        }

        /// <summary>
        /// A pending flag forces one full reload and is then cleared. Otherwise, forceRefresh true
        /// reloads from the persister and false reloads only when the list is empty. Example:
        /// returning to Segments after a version change sees the pending flag and reloads; a later
        /// visit with forceRefresh false keeps the existing items.
        /// </summary>
        private void LoadList(bool forceRefresh)
        {
            switch (_itemType)
            {
                case "Messages":
                    if (_messagesTabPendingRefresh)
                    {
                        LoadMessages(false);
                        _messagesTabPendingRefresh = false;
                    }
                    else
                    {
                        LoadMessages(!forceRefresh);
                    }

                    break;

                case "Segments":
                    if (_segmentsTabPendingRefresh)
                    {
                        LoadSegments(false);
                        _segmentsTabPendingRefresh = false;
                    }
                    else
                    {
                        LoadSegments(!forceRefresh);
                    }

                    break;

                case "CompositeElements":
                    if (_compositeElementsTabPendingRefresh)
                    {
                        LoadComposites(false);
                        _compositeElementsTabPendingRefresh = false;
                    }
                    else
                    {
                        LoadComposites(!forceRefresh);
                    }

                    break;

                case "Elements":
                    if (_elementsTabPendingRefresh)
                    {
                        LoadElements(false);
                        _elementsTabPendingRefresh = false;
                    }
                    else
                    {
                        LoadElements(!forceRefresh);
                    }

                    break;
            }
        }

        /// <summary>
        /// Forces a reload of the active tab; skipped while Init is running.
        /// </summary>
        private void RefreshList()
        {
            if (_modifiedByInit)
                return;

            PopulateCurrentTab(true);
        }

        /// <summary>
        /// Fills the list, then restores a selection. If _currentItemInfo is set, the entry with
        /// the same Name and RepositoryType is selected, or else the first entry; with no current
        /// entry, the first entry is selected when the list is not empty. _currentItemInfo is
        /// cleared before each selection, so CheckIfDirty in the Select method finds no current
        /// entry and does not ask again.
        /// </summary>
        private void LoadElements(bool loadOnlyIfEmpty)
        {
            if (!loadOnlyIfEmpty || ListBoxElements.Items.Count <= 0)
                ListBoxElements.ItemsSource = _ediPersister?.GetElements();

            if (_currentItemInfo != null)
            {
                foreach (EdiItemInfo item in ListBoxElements.Items)
                {
                    // Example: after saving element X, _currentItemInfo holds X with
                    // RepositoryType Custom, so only the custom X entry matches, not an entry of
                    // the same name from another repository type.
                    if (item.Name != _currentItemInfo.Name || item.RepositoryType != _currentItemInfo.RepositoryType)
                        continue;

                    _currentItemInfo = null;
                    // Setting SelectedItem raises SelectionChanged, whose handler loads the item.
                    ListBoxElements.SelectedItem = item;
                    return;
                }

                _currentItemInfo = null;
                // If index 0 is already selected, no change event fires, so the load is started
                // directly below.
                if (ListBoxElements.SelectedIndex != 0)
                {
                    ListBoxElements.SelectedIndex = 0;
                    return;
                }

                SelectElement();
                return;
            }

            if (ListBoxElements.Items.Count <= 0)
                return;

            _currentItemInfo = null;
            if (ListBoxElements.SelectedIndex != 0)
            {
                ListBoxElements.SelectedIndex = 0;
                return;
            }

            if (ListBoxElements.SelectedIndex != -1)
                SelectElement();
        }

        /// <summary>
        /// Same restore logic as LoadElements, applied to the composite elements list.
        /// </summary>
        private void LoadComposites(bool loadOnlyIfEmpty)
        {
            if (!loadOnlyIfEmpty || ListBoxCompositeElements.Items.Count <= 0)
                ListBoxCompositeElements.ItemsSource = _ediPersister?.GetCompositeElementInfos();

            if (_currentItemInfo != null)
            {
                foreach (EdiItemInfo item in ListBoxCompositeElements.Items)
                {
                    if (item.Name != _currentItemInfo.Name || item.RepositoryType != _currentItemInfo.RepositoryType)
                        continue;

                    _currentItemInfo = null;
                    ListBoxCompositeElements.SelectedItem = item;
                    return;
                }

                _currentItemInfo = null;
                if (ListBoxCompositeElements.SelectedIndex != 0)
                {
                    ListBoxCompositeElements.SelectedIndex = 0;
                    return;
                }

                SelectCompositeElement();
                return;
            }

            if (ListBoxCompositeElements.Items.Count <= 0)
                return;
            _currentItemInfo = null;
            if (ListBoxCompositeElements.SelectedIndex != 0)
            {
                ListBoxCompositeElements.SelectedIndex = 0;
                return;
            }

            SelectCompositeElement();
        }

        /// <summary>
        /// Same restore logic as LoadElements, applied to the segments list.
        /// </summary>
        private void LoadSegments(bool loadOnlyIfEmpty)
        {
            if (!loadOnlyIfEmpty || ListBoxSegments.Items.Count <= 0)
                ListBoxSegments.ItemsSource = _ediPersister?.GetSegmentInfos();

            if (_currentItemInfo != null)
            {
                foreach (EdiItemInfo item in ListBoxSegments.Items)
                {
                    if (item.Name != _currentItemInfo.Name || item.RepositoryType != _currentItemInfo.RepositoryType)
                        continue;

                    _currentItemInfo = null;
                    ListBoxSegments.SelectedItem = item;
                    return;
                }

                _currentItemInfo = null;
                if (ListBoxSegments.SelectedIndex != 0)
                {
                    ListBoxSegments.SelectedIndex = 0;
                    return;
                }

                SelectSegment();
                return;
            }

            if (ListBoxSegments.Items.Count <= 0)
                return;

            _currentItemInfo = null;
            if (ListBoxSegments.SelectedIndex != 0)
            {
                ListBoxSegments.SelectedIndex = 0;
                return;
            }

            SelectSegment();
        }

        /// <summary>
        /// Same restore logic as LoadElements, applied to the messages list.
        /// </summary>
        private void LoadMessages(bool loadOnlyIfEmpty)
        {
            if (!loadOnlyIfEmpty || ListBoxMessages.Items.Count <= 0)
                ListBoxMessages.ItemsSource = _ediPersister?.GetMessageInfos();

            if (_currentItemInfo != null)
            {
                foreach (EdiItemInfo item in ListBoxMessages.Items)
                {
                    if (item.Name != _currentItemInfo.Name || item.RepositoryType != _currentItemInfo.RepositoryType)
                        continue;

                    _currentItemInfo = null;
                    ListBoxMessages.SelectedItem = item;
                    return;
                }

                _currentItemInfo = null;
                if (ListBoxMessages.SelectedIndex != 0)
                {
                    ListBoxMessages.SelectedIndex = 0;
                    return;
                }

                SelectMessage();
                return;
            }

            if (ListBoxMessages.Items.Count <= 0)
                return;

            _currentItemInfo = null;
            if (ListBoxMessages.SelectedIndex != 0)
            {
                ListBoxMessages.SelectedIndex = 0;
                return;
            }

            SelectMessage();
        }

        /// <summary>
        /// Writes CurrentInstance through the persister. The IDE file monitor is disabled around
        /// the write and re-enabled in finally, even when saving fails.
        /// </summary>
        internal void Save()
        {
            try
            {
                IdeManager.Instance.FileMonitor.DisableAll();
                _ediPersister?.Save((EdiBase) CurrentInstance);
                // The saved item is recorded as a Custom repository entry, so the reload below
                // reselects the saved copy.
                _currentItemInfo = new EdiItemInfo
                {
                    RepositoryType = EdiRepositoryType.Custom,
                    Name = ((EdiBase) CurrentInstance).Name,
                    Description = ((EdiBase) CurrentInstance).Description
                };
                // Editors that offer items of the saved type as choices are flagged to reload
                // their combos before the list is refreshed.
                SetRefreshFlags();
                RefreshList();
            }
            catch (CPException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
            }
        }

        /// <summary>
        /// Saved segments or composite elements affect the message editor; saved elements affect
        /// the segment and composite element editors. Only editors that were shown at least once
        /// are flagged.
        /// </summary>
        private void SetRefreshFlags()
        {
            if (_itemType == "Segments" && _ediMessageEditorControl != null)
                _ediMessageEditorControl.RefreshCombo = true;

            if (_itemType == "CompositeElements" && _ediMessageEditorControl != null)
                _ediMessageEditorControl.RefreshCombo = true;

            if (_itemType == "Elements" && _ediSegmentEditorControl != null)
                _ediSegmentEditorControl.RefreshCombo = true;

            if (_itemType == "Elements" && _ediCompositeElementEditorControl != null)
                _ediCompositeElementEditorControl.RefreshCombo = true;
        }

        /// <summary>
        /// Deletes CurrentInstance through the persister and clears the current entry, so the
        /// reloaded list selects its first item. The file monitor is re-enabled in finally.
        /// </summary>
        internal void Delete()
        {
            try
            {
                IdeManager.Instance.FileMonitor.DisableAll();

                _ediPersister?.Delete((EdiBase) CurrentInstance);

                _currentItemInfo = null;
                RefreshList();
            }
            catch (CPException cpException)
            {
                InfoBoxWPF.ShowError(cpException);
            }
            finally
            {
                IdeManager.Instance.FileMonitor.EnableAll();
            }
        }

        private void comboBoxVersions_SelectedIndexChanged(object sender, EventArgs e)
        {
            //// Check if we need to save the item

            CheckIfDirty();
            // Version becomes null when the combo loses its selection, for example when
            // FillVersions replaces its items; nothing more happens then.
            Version = ComboBoxVersions.SelectedItem?.ToString();
            if (Version == null)
            {
                return;
            }

            // A new persister needs a dialect, a version and a repository path; otherwise
            // _ediPersister is left as it was.
            if (!string.IsNullOrEmpty(Dialect) &&
                !string.IsNullOrEmpty(Version) &&
                _customRepositoryPath != null)
            {
                _ediPersister = new EdiPersister(Dialect, Version, _customRepositoryPath.UncPath, true);
            }

            // Every tab list belongs to the previous version, so each is marked for a full reload
            // on its next display; RefreshList reloads the active one now.
            _elementsTabPendingRefresh = _compositeElementsTabPendingRefresh =
                _segmentsTabPendingRefresh = _messagesTabPendingRefresh = true;
            RefreshList();
        }

        private void comboBoxDialects_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Dialect must be set before FillVersions, which reads it.
            Dialect = ComboBoxDialects.SelectedItem.ToString();
            FillVersions();
            RefreshList();
        }

        private void HandleFilePathCHange()
        {
            // An ArgumentNullException raised here skips the remaining steps without a message,
            // leaving the body disabled if it was not yet enabled.
            try
            {
                LabelRepositoryPath.Content = _customRepositoryPath.UncPath;
                _ediPersister = new EdiPersister(Dialect, Version, _customRepositoryPath.UncPath, true);
                GroupBoxBody.IsEnabled = true;
                // Forces a populate, so the active list is rebuilt from the new persister.
                PopulateCurrentTab(true);
            }
            catch (ArgumentNullException)
            {
            }
        }
        
        /// <summary>
        /// Also assigns DisplayMemberPath from localization resources, so each of those resources
        /// must hold a property path that is valid on EdiItemInfo.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            LabelDialect.Content = Localizable.Controls.EdimaintenanceControl_labelDialect_Text;

            LabelRepository.Content = Localizable.Controls.EdimaintenanceControl_labelRepository_Text;

            LabelVersion.Content = Localizable.Controls.EdimaintenanceControl_labelVersion_Text;

            TabPageMessages.Header = Localizable.Controls.EdimaintenanceControl_tabPageMessages_Text;

            ListBoxMessages.DisplayMemberPath = Localizable.Controls.EdimaintenanceControl_listBoxMessages_DisplayMember;

            TabPageEdiSegments.Header = Localizable.Controls.EdimaintenanceControl_tabPageEDISegments_Text;

            ListBoxSegments.DisplayMemberPath =
            Localizable.Controls.EdimaintenanceControl_listBoxSegments_DisplayMember;

            TabPageEdiCompositeElements.Header = Localizable.Controls.EdimaintenanceControl_tabPageEDICompositeElements_Text;

            ListBoxCompositeElements.DisplayMemberPath =
            Localizable.Controls.EdimaintenanceControl_listBoxCompositeElements_DisplayMember;

            TabPageEdiElements.Header = Localizable.Controls.EdimaintenanceControl_tabPageEDIElements_Text;

            ListBoxElements.DisplayMemberPath =
            Localizable.Controls.EdimaintenanceControl_listBoxElements_DisplayMember;

            SelmerelToolbar.Text = Localizable.Controls.EdimaintenanceControl_selmerelToolbar_Text;
        }

    }
}
