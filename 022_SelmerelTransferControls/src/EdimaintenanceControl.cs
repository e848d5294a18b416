/*
 * A Windows Forms control for browsing and editing EDI repository items on four tabs: messages
 * (shown as transaction sets), segments, composite elements and elements. Picking a dialect fills
 * the versions list. Picking a version builds an EdiPersister and refreshes the current tab's
 * list. Selecting a list entry checks for unsaved edits, loads the item into CurrentInstance and
 * keeps an XML snapshot of it, and RefreshView places a per-tab editor beside the list. The shared
 * state is _ItemType, taken from the selected tab's Tag, plus _CurrentItemInfo and the XML
 * snapshot, which drive every switch, reload and dirty check. The body stays disabled until
 * CustomRepositoryPath is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	public class EdimaintenanceControl : BaseControl
	{
		/// <summary>
		/// The four pending flags mark a tab whose list must be reloaded on its next visit;
		/// LoadList reloads that list and then clears the flag.
		/// </summary>
		private bool _CompositeElementsTabPendingRefresh;
		/// <summary>
		/// The list entry whose item is loaded. Null tells the Load* methods to select the first
		/// entry, and it also makes CheckIfDirty skip its prompt.
		/// </summary>
		private EdiItemInfo _CurrentItemInfo;
		private FilePath _CustomRepositoryPath;
		private bool _ElementsTabPendingRefresh;
		private bool _MessagesTabPendingRefresh;
		/// <summary>
		/// True while Init fills the combo boxes, so the index-changed handlers they fire do not
		/// reload lists through RefreshList.
		/// </summary>
		private bool _ModifiedByInit;
		private bool _SegmentsTabPendingRefresh;
		private QuaneniaSoftware.UIStudio.Bar.ToolBar selmerelToolbar;
		private ComboBox comboBoxDialects;
		private ComboBox comboBoxVersions;
		private EdiNodeMetaEditor EdiCOmpositeElementEditor;
		private EdiMessageEditor EdiMessageEditor;
		private EdiPersister EdiPersister;
		private EdiSegmentEditor EdiSegmentEditor;
		private GroupBox groupBoxBody;
		private GroupBox groupBoxCustomRepository;
		private Label labelDialect;
		private Label labelRepository;
		private Label labelRepositoryPath;
		private Label labelVersion;
		private ListBox listBoxCompositeElements;
		private ListBox listBoxElements;
		private ListBox listBoxMessages;
		private ListBox listBoxSegments;
		private TabControl tabControl;
		private TabPage tabPageEDICompositeElements;
		private TabPage tabPageEDIElements;
		private TabPage tabPageEDISegments;
		private TabPage tabPageMessages;
		/// <summary>
		/// Must equal one of the tab Tags set in the constructor, because every switch compares
		/// against these four literal strings.
		/// </summary>
		private string _ItemType = "Messages";
		/// <summary>
		/// XML of CurrentInstance taken right after loading. CheckIfDirty compares it with fresh
		/// XML to detect edits.
		/// </summary>
		private string currentInstanceXml = string.Empty;

		public EdimaintenanceControl()
		{
			InitializeComponent();

			// The Tag strings become _ItemType in PopulateCurrentTab, so they must match the case
			// labels in HandleCurrentItemChanged, RefreshView and LoadList.
			tabPageMessages.Tag = _ItemType;
			tabPageEDICompositeElements.Tag = "CompositeElements";
			tabPageEDISegments.Tag = "Segments";
			tabPageEDIElements.Tag = "Elements";

			AddEventHandlers();

			BuildToobar();

			Init();

			// On each tick the toolbar's command links are re-evaluated for enabled or disabled
			// state.
			Timer.Tick += Timer_Tick;
			Timer.Start();
		}

		public string Dialect { get; private set; }

		public string Version { get; private set; }

		public FilePath CustomRepositoryPath
		{
			get
			{
				return _CustomRepositoryPath;
			}
			set
			{
				_CustomRepositoryPath = value;
				HandleFilePathCHange();
			}
		}

		internal bool CanGenerateTestData
		{
			get
			{
				// Only a loaded EdiMessage allows test data generation.
				if (CurrentInstance == null)
					return false;

				return CurrentInstance is EdiMessage;
			}
		}

		public bool CanDelete
		{
			get
			{
				if (CurrentInstance == null)
					return false;

				// Only items from the custom repository can be deleted.
				return (CurrentInstance as EdiBase).Repository ==
					   EdiRepositoryType.Custom;
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			IdeManager.Instance.RefreshEnabledDisabled(selmerelToolbar.CommandLinks);
		}

		/// <summary>
		/// Setting SelectedIndex in FillDialects fires the dialect handler, which fills versions
		/// and fires the version handler. _ModifiedByInit makes the RefreshList calls in that chain
		/// return without loading.
		/// </summary>
		private void Init()
		{
			_ModifiedByInit = true;

			// Stays disabled until HandleFilePathCHange enables it once a repository path is set.
			groupBoxBody.Enabled = false;

			FillDialects();

			comboBoxDialects.SelectedItem = Dialect;

			_ModifiedByInit = false;
		}

		private void BuildToobar()
		{
			var menuBuilder = new EdiMenuBuilder(this);

			menuBuilder.BuildToolbar(selmerelToolbar);
		}

		private void FillVersions()
		{
			comboBoxVersions.Items.Clear();

			// With no dialect the versions list stays empty.
			if (string.IsNullOrWhiteSpace(Dialect))
				return;

			comboBoxVersions.Items.AddRange(
				EdiPersister.GetDialectInfo(Dialect).Versions.Cast<object>().ToArray());

			// Selecting the first version fires comboBoxVersions_SelectedIndexChanged, which
			// builds the persister and reloads lists.
			comboBoxVersions.SelectedIndex = 0;
		}

		private void FillDialects()
		{
			comboBoxDialects.Items.Clear();

			comboBoxDialects.Items.AddRange(EdiPersister.GetDialectList().Cast<object>().ToArray());

			// With no dialects the user is told and both combo boxes stay empty.
			if (comboBoxDialects.Items.Count == 0)
			{
				InfoBox.ShowMessage(Localizable.Messages.EDIRepositoriesNotFound.Text);

				return;
			}

			comboBoxDialects.SelectedIndex = 0;
		}

		private void AddEventHandlers()
		{
			comboBoxDialects.SelectedIndexChanged += comboBoxDialects_SelectedIndexChanged;
			comboBoxVersions.SelectedIndexChanged += comboBoxVersions_SelectedIndexChanged;
			tabControl.SelectedIndexChanged += tabControl_TabIndexChanged;

			listBoxMessages.SelectedIndexChanged += listBoxMessages_SelectedValueChanged;
			listBoxSegments.SelectedIndexChanged += listBoxSegments_SelectedValueChanged;
			listBoxCompositeElements.SelectedIndexChanged += listBoxCompositeElements_SelectedValueChanged;
			listBoxElements.SelectedIndexChanged += listBoxElements_SelectedValueChanged;
		}

		private void listBoxElements_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectElement();
		}

		private void SelectElement()
		{
			if (_CurrentItemInfo != null &&
				 _CurrentItemInfo == (EdiItemInfo)listBoxMessages.SelectedItem)
					return;

			CheckIfDirty();

			_CurrentItemInfo = (EdiItemInfo)listBoxElements.SelectedItem;

			HandleCurrentItemChanged();
		}

		private void listBoxCompositeElements_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectCompositeElement();
		}

		private void SelectCompositeElement()
		{
			if (_CurrentItemInfo != null &&
				 _CurrentItemInfo == (EdiItemInfo)listBoxMessages.SelectedItem)
					return;

			CheckIfDirty();

			_CurrentItemInfo = (EdiItemInfo)listBoxCompositeElements.SelectedItem;

			HandleCurrentItemChanged();
		}

		private void listBoxSegments_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectSegment();
		}

		private void SelectSegment()
		{
			if (_CurrentItemInfo != null &&
				 _CurrentItemInfo == (EdiItemInfo)listBoxMessages.SelectedItem)
					return;

			CheckIfDirty();

			_CurrentItemInfo = (EdiItemInfo)listBoxSegments.SelectedItem;

			HandleCurrentItemChanged();
		}

		private void listBoxMessages_SelectedValueChanged(object sender, EventArgs e)
		{
			SelectMessage();
		}

		private void SelectMessage()
		{
			if (_CurrentItemInfo != null &&
				 _CurrentItemInfo == (EdiItemInfo)listBoxMessages.SelectedItem)
					return;

			CheckIfDirty();

			_CurrentItemInfo = (EdiItemInfo)listBoxMessages.SelectedItem;

			HandleCurrentItemChanged();
		}

		private void tabControl_TabIndexChanged(object sender, EventArgs e)
		{
			// Unsaved edits are offered for saving before the tab changes. _CurrentItemInfo is
			// then cleared so the new tab selects its first entry, and passing false keeps lists
			// that are already filled unless a pending flag is set.
			CheckIfDirty();

			_CurrentItemInfo = null;

			PopulateCurrentTab(false);
		}

		private void PopulateCurrentTab(bool forceRefresh)
		{
			// _ItemType follows the selected tab before LoadList switches on it. Repository errors
			// appear in a dialog instead of propagating.
			_ItemType = tabControl.SelectedTab.Tag.ToString();

			try
			{
				LoadList(forceRefresh);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		private bool CheckIfDirty()
		{
			// Dirty means a loaded item whose serialized XML differs from the snapshot taken when
			// it was loaded.
			if (CurrentInstance != null &&
				 _CurrentItemInfo != null &&
				 XmlConverter.GetXml(CurrentInstance) != currentInstanceXml)
			{
				if (InfoBox.ShowYesNo(Localizable.Messages.CurrentitemhasunsavedchangesDoyouwanttosavethesechanges.Text) ==
					 System.Windows.Forms.DialogResult.Yes)
				{
					// Save reloads the list and points _CurrentItemInfo at the saved
					// custom-repository copy. Returns true only on this path.
					Save();

					return true;
				}

				// Choosing No skips saving and clears the selection marker. The edited object
				// itself is not reverted here.
				_CurrentItemInfo = null;
			}

			return false;
		}

		private void HandleCurrentItemChanged()
		{
			// An _ItemType matching none of the four cases loads nothing.
			switch (_ItemType)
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

		private void LoadCurrentElement()
		{
			try
			{
				CurrentInstance = EdiPersister.LoadElement(_CurrentItemInfo.Name, _CurrentItemInfo.RepositoryType);

				// The snapshot is taken right after loading, so a freshly loaded item never counts
				// as dirty. On CPException both CurrentInstance and the snapshot keep their
				// previous values.
				currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		private void LoadCurrentCompositeElement()
		{
			try
			{
				CurrentInstance = EdiPersister.LoadCompositeElement(
					_CurrentItemInfo.Name, _CurrentItemInfo.RepositoryType, false);

				currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		private void LoadCurrentSegment()
		{
			try
			{
				CurrentInstance = EdiPersister.LoadSegment(_CurrentItemInfo.Name, Version,
					_CurrentItemInfo.RepositoryType, false);

				currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		private void LoadCurrentMessage()
		{
			try
			{
				CurrentInstance = EdiPersister.LoadMessage(_CurrentItemInfo.Name, EdiPersister.Version,
					_CurrentItemInfo.RepositoryType, false);

				currentInstanceXml = XmlConverter.GetXml(CurrentInstance);
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
		}

		protected override void RefreshView()
		{
			// Each case builds or reuses the editor for the current tab and gives it
			// CurrentInstance.
			switch (_ItemType)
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
			EdiNodeMetaEditor editor = new EdiMessageEditor();

			// ShowEditor returns the existing editor when the tab already has one, so the new
			// instance is used only the first time.
			EdiMessageEditor = (EdiMessageEditor)ShowEditor(editor, tabPageMessages, listBoxMessages);
		}

		private void ShowSegment()
		{
			EdiNodeMetaEditor editor = new EdiSegmentEditor();

			EdiSegmentEditor = (EdiSegmentEditor)ShowEditor(editor, tabPageEDISegments, listBoxSegments);

			// The editor can be reused across calls, so unsubscribing first keeps exactly one
			// handler attached.
			EdiSegmentEditor.ElementCreated -= EdiSegmentEditor_ElementCreated;
			EdiSegmentEditor.ElementCreated += EdiSegmentEditor_ElementCreated;
		}

		private void EdiSegmentEditor_ElementCreated(object sender, EventArgs e)
		{
			// New elements made from a segment or composite editor make the Elements tab reload
			// its list on its next visit.
			_ElementsTabPendingRefresh = true;
		}

		private void ShowCompositeElement()
		{
			EdiNodeMetaEditor editor = new EdiNodeMetaEditor();

			EdiCOmpositeElementEditor = (EdiNodeMetaEditor)ShowEditor(editor, tabPageEDICompositeElements, listBoxCompositeElements);

			EdiCOmpositeElementEditor.ElementCreated -= EdiSegmentEditor_ElementCreated;
			EdiCOmpositeElementEditor.ElementCreated += EdiSegmentEditor_ElementCreated;
		}

		private void ShowElement()
		{
			var editor = new EdiElementEditor();

			editor.EdiPersister = EdiPersister;

			// ShowEditor later sets Dock to Fill, overriding this value.
			editor.Dock = DockStyle.Bottom;
			editor.Anchor = AnchorStyles.Bottom;

			ShowEditor(editor, tabPageEDIElements, listBoxElements);
		}

		private BaseControl ShowEditor(BaseControl editor, TabPage container, ListBox listBox)
		{
			container.SuspendLayout();

			// The editor lives in a group box named "gBox". The first call creates it with the
			// passed editor; later calls reuse its first child and ignore the passed editor. The
			// title needs CurrentInstance to implement INamed.
			Control[] match = container.Controls.Find("gBox", false);

			Control grBox = null;
			if (match.Length == 0)
			{
				grBox = new GroupBox();
				grBox.Name = "gBox";
				grBox.Text = string.Format("Editing <{0}>", ((INamed)CurrentInstance).Name);
				grBox.Dock = DockStyle.Fill;
				grBox.Controls.Add(editor);
				container.Controls.Add(grBox);
			}
			else
			{
				grBox = match[0];
				grBox.Text = string.Format("Editing <{0}>", ((INamed)CurrentInstance).Name);
				editor = (BaseControl)grBox.Controls[0];
			}

			// The splitter between list and editor is likewise created once per tab and then found
			// by name.
			match = container.Controls.Find("splitter", false);

			Splitter splitter = null;
			if (match.Length == 0)
			{
				splitter = new Splitter();
				splitter.Name = "splitter";
				container.Controls.Add(splitter);
			}
			else
				splitter = (Splitter)match[0];

			editor.Dock = DockStyle.Fill;

			((IControlHasEdiPersisiter)editor).EdiPersister = EdiPersister;
			editor.CurrentInstance = CurrentInstance;

			// Each SetChildIndex(…, 0) moves a control to the front, giving the order grBox,
			// splitter, listBox. WinForms docks from the back, so the list docks left first, the
			// splitter docks next to it, and the group box fills the rest.
			container.Controls.SetChildIndex(listBox, 0);
			container.Controls.SetChildIndex(splitter, 0);
			container.Controls.SetChildIndex(grBox, 0);

			container.ResumeLayout();

			return editor;
		}

		private void LoadList(bool forceRefresh)
		{
			// A pending flag forces a full reload and is then cleared. Otherwise forceRefresh true
			// reloads, and false reloads only an empty list. Example: switching back to a filled
			// Messages tab with no pending flag calls LoadMessages(true) and keeps the existing
			// items.
			switch (_ItemType)
			{
				case "Messages":
					if (_MessagesTabPendingRefresh)
					{
						LoadMessages(false);

						_MessagesTabPendingRefresh = false;
					}
					else
						LoadMessages(!forceRefresh);

					break;

				case "Segments":
					if (_SegmentsTabPendingRefresh)
					{
						LoadSegments(false);

						_SegmentsTabPendingRefresh = false;
					}
					else
						LoadSegments(!forceRefresh);

					break;

				case "CompositeElements":
					if (_CompositeElementsTabPendingRefresh)
					{
						LoadComposites(false);

						_CompositeElementsTabPendingRefresh = false;
					}
					else
						LoadComposites(!forceRefresh);

					break;

				case "Elements":
					if (_ElementsTabPendingRefresh)
					{
						LoadElements(false);

						_ElementsTabPendingRefresh = false;
					}
					else
						LoadElements(!forceRefresh);

					break;
			}
		}

		private void RefreshList()
		{
			// Lists are not loaded while Init runs.
			if (_ModifiedByInit)
				return;

			PopulateCurrentTab(true);
		}

		private void LoadElements(bool loadOnlyIfEmpty)
		{
			bool loaded = true;

			// loadOnlyIfEmpty keeps the current items when the list already has entries.
			if (loadOnlyIfEmpty && listBoxElements.Items.Count > 0)
				loaded = false;

			if (loaded)
			{
				listBoxElements.Items.Clear();

				foreach (EdiItemInfo ii in EdiPersister.GetElements(false))
					listBoxElements.Items.Add(ii);
			}

			// After a reload, the entry matching the remembered item by name and repository type
			// is reselected. _CurrentItemInfo is cleared first so the SelectElement fired by the
			// selection change passes its guard and CheckIfDirty shows no prompt.
			if (_CurrentItemInfo != null)
			{
				foreach (EdiItemInfo ii in listBoxElements.Items)
				{
					if (ii.Name == _CurrentItemInfo.Name &&
						 ii.RepositoryType == _CurrentItemInfo.RepositoryType)
					{
						_CurrentItemInfo = null;

						listBoxElements.SelectedItem = ii;

						return;
					}
				}
			}
			if (listBoxElements.Items.Count == 0)
				return;

			_CurrentItemInfo = null;

			// Setting SelectedIndex to its current value raises no change event, so when entry 0
			// is already selected SelectElement is called directly to load it.
			if (listBoxElements.SelectedIndex != 0)
				listBoxElements.SelectedIndex = 0;
			else
				SelectElement();
		}

		private void LoadComposites(bool loadOnlyIfEmpty)
		{
			bool loaded = true;

			if (loadOnlyIfEmpty && listBoxCompositeElements.Items.Count > 0)
				loaded = false;

			if (loaded)
			{
				listBoxCompositeElements.Items.Clear();

				foreach (EdiItemInfo ii in EdiPersister.GetCompositeElementInfos(false))
					listBoxCompositeElements.Items.Add(ii);
			}

			// Same reselect-by-name-and-repository logic as LoadElements.
			if (_CurrentItemInfo != null)
			{
				foreach (EdiItemInfo ii in listBoxCompositeElements.Items)
				{
					if (ii.Name == _CurrentItemInfo.Name &&
						 ii.RepositoryType == _CurrentItemInfo.RepositoryType)
					{
						_CurrentItemInfo = null;

						listBoxCompositeElements.SelectedItem = ii;

						return;
					}
				}
			}
			if (listBoxCompositeElements.Items.Count == 0)
				return;

			_CurrentItemInfo = null;

			if (listBoxCompositeElements.SelectedIndex != 0)
				listBoxCompositeElements.SelectedIndex = 0;
			else
				SelectCompositeElement();
		}

		private void LoadSegments(bool loadOnlyIfEmpty)
		{
			bool loaded = true;

			if (loadOnlyIfEmpty && listBoxSegments.Items.Count > 0)
				loaded = false;

			if (loaded)
			{
				listBoxSegments.Items.Clear();

				foreach (EdiItemInfo ii in EdiPersister.GetSegmentInfos(false))
					listBoxSegments.Items.Add(ii);
			}

			// Same reselect-by-name-and-repository logic as LoadElements.
			if (_CurrentItemInfo != null)
			{
				foreach (EdiItemInfo ii in listBoxSegments.Items)
				{
					if (ii.Name == _CurrentItemInfo.Name &&
						 ii.RepositoryType == _CurrentItemInfo.RepositoryType)
					{
						_CurrentItemInfo = null;

						listBoxSegments.SelectedItem = ii;

						return;
					}
				}
			}
			if (listBoxSegments.Items.Count == 0)
				return;

			_CurrentItemInfo = null;

			if (listBoxSegments.SelectedIndex != 0)
				listBoxSegments.SelectedIndex = 0;
			else
				SelectSegment();
		}

		private void LoadMessages(bool loadOnlyIfEmpty)
		{
			// Same rule as the other loaders: reload unless asked to load only an empty list that
			// already has entries.
			if (!loadOnlyIfEmpty || listBoxMessages.Items.Count <= 0)
			{
				listBoxMessages.Items.Clear();

				foreach (EdiItemInfo ii in EdiPersister.GetMessageInfos(false))
					listBoxMessages.Items.Add(ii);
			}

			if (_CurrentItemInfo != null)
			{
				foreach (EdiItemInfo ii in listBoxMessages.Items)
				{
					if (ii.Name == _CurrentItemInfo.Name &&
						 ii.RepositoryType == _CurrentItemInfo.RepositoryType)
					{
						_CurrentItemInfo = null;

						listBoxMessages.SelectedItem = ii;

						return;
					}
				}
			}
			if (listBoxMessages.Items.Count == 0)
				return;

			_CurrentItemInfo = null;

			if (listBoxMessages.SelectedIndex != 0)
				listBoxMessages.SelectedIndex = 0;
			else
				SelectMessage();
		}

		internal void Save()
		{
			try
			{
				// File monitoring is suspended around the write and re-enabled in finally, even
				// when Save throws.
				IdeManager.Instance.FileMonitor.DisableAll();

				EdiPersister.Save((EdiBase)CurrentInstance);
				// Saved items are recorded as Custom, so the reload reselects the copy in the
				// custom repository.
				_CurrentItemInfo = new EdiItemInfo
				{
					RepositoryType = EdiRepositoryType.Custom,
					Name = ((EdiBase)CurrentInstance).Name,
					Description = ((EdiBase)CurrentInstance).Description
				};

				SetRefreshFlags();

				RefreshList();
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
			finally
			{
				IdeManager.Instance.FileMonitor.EnableAll();
			}
		}

		private void SetRefreshFlags()
		{
			// Saving a segment or composite makes the message editor refresh its combo box; saving
			// an element does the same for the segment and composite editors. Saving a message
			// sets no flag.
			if (_ItemType == "Segments" && EdiMessageEditor != null)
				EdiMessageEditor.RefreshCombo = true;

			if (_ItemType == "CompositeElements" && EdiMessageEditor != null)
				EdiMessageEditor.RefreshCombo = true;

			if (_ItemType == "Elements" && EdiSegmentEditor != null)
				EdiSegmentEditor.RefreshCombo = true;

			if (_ItemType == "Elements" && EdiCOmpositeElementEditor != null)
				EdiCOmpositeElementEditor.RefreshCombo = true;
		}

		internal void Delete()
		{
			try
			{
				IdeManager.Instance.FileMonitor.DisableAll();

				EdiPersister.Delete((EdiBase)CurrentInstance);
				// Clearing the marker makes the reloaded list select its first entry.
				_CurrentItemInfo = null;
				RefreshList();
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(ex);
			}
			finally
			{
				IdeManager.Instance.FileMonitor.EnableAll();
			}
		}

		private void comboBoxVersions_SelectedIndexChanged(object sender, EventArgs e)
		{
			CheckIfDirty();

			Version = comboBoxVersions.SelectedItem.ToString();

			// A new persister is built only when dialect, version and repository path are all
			// known; otherwise the previous persister stays.
			if (!string.IsNullOrEmpty(Dialect) &&
				 !string.IsNullOrEmpty(Version) &&
				 _CustomRepositoryPath != null)
				EdiPersister = new EdiPersister(
					Dialect, Version, _CustomRepositoryPath.UncPath, true);

			// A new version invalidates every tab, so each reloads its list when next shown.
			_ElementsTabPendingRefresh =
				_CompositeElementsTabPendingRefresh =
				_SegmentsTabPendingRefresh =
				_MessagesTabPendingRefresh = true;

			RefreshList();
		}

		private void comboBoxDialects_SelectedIndexChanged(object sender, EventArgs e)
		{
			Dialect = comboBoxDialects.SelectedItem.ToString();

			// FillVersions selects a version, whose handler already calls RefreshList; RefreshList
			// then runs again here for the current tab.
			FillVersions();

			RefreshList();
		}

		private void HandleFilePathCHange()
		{
			// The persister uses the Dialect and Version chosen at that moment. The body is then
			// enabled and the current tab is fully reloaded.
			labelRepositoryPath.Text = _CustomRepositoryPath.UncPath;

			EdiPersister = new EdiPersister(Dialect, Version, _CustomRepositoryPath.UncPath, true);

			groupBoxBody.Enabled = true;

			PopulateCurrentTab(true);
		}

		/// <summary>
		/// Designer layout. The body group box is added before the repository group box, so the
		/// repository box docks to the top first and the body fills the remaining space.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxCustomRepository = new System.Windows.Forms.GroupBox();
			this.labelRepositoryPath = new System.Windows.Forms.Label();
			this.labelDialect = new System.Windows.Forms.Label();
			this.comboBoxDialects = new System.Windows.Forms.ComboBox();
			this.labelRepository = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.comboBoxVersions = new System.Windows.Forms.ComboBox();
			this.groupBoxBody = new System.Windows.Forms.GroupBox();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageMessages = new System.Windows.Forms.TabPage();
			this.listBoxMessages = new System.Windows.Forms.ListBox();
			this.tabPageEDISegments = new System.Windows.Forms.TabPage();
			this.listBoxSegments = new System.Windows.Forms.ListBox();
			this.tabPageEDICompositeElements = new System.Windows.Forms.TabPage();
			this.listBoxCompositeElements = new System.Windows.Forms.ListBox();
			this.tabPageEDIElements = new System.Windows.Forms.TabPage();
			this.listBoxElements = new System.Windows.Forms.ListBox();
			this.selmerelToolbar = new QuaneniaSoftware.UIStudio.Bar.ToolBar();
			this.groupBoxCustomRepository.SuspendLayout();
			this.groupBoxBody.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabPageMessages.SuspendLayout();
			this.tabPageEDISegments.SuspendLayout();
			this.tabPageEDICompositeElements.SuspendLayout();
			this.tabPageEDIElements.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxCustomRepository
			// 
			this.groupBoxCustomRepository.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxCustomRepository.Controls.Add(this.labelRepositoryPath);
			this.groupBoxCustomRepository.Controls.Add(this.labelDialect);
			this.groupBoxCustomRepository.Controls.Add(this.comboBoxDialects);
			this.groupBoxCustomRepository.Controls.Add(this.labelRepository);
			this.groupBoxCustomRepository.Controls.Add(this.labelVersion);
			this.groupBoxCustomRepository.Controls.Add(this.comboBoxVersions);
			this.groupBoxCustomRepository.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBoxCustomRepository.Location = new System.Drawing.Point(0, 0);
			this.groupBoxCustomRepository.Name = "groupBoxCustomRepository";
			this.groupBoxCustomRepository.Size = new System.Drawing.Size(1150, 79);
			this.groupBoxCustomRepository.TabIndex = 0;
			this.groupBoxCustomRepository.TabStop = false;
			// 
			// labelRepositoryPath
			// 
			this.labelRepositoryPath.AutoSize = true;
			this.labelRepositoryPath.BackColor = System.Drawing.SystemColors.Window;
			this.labelRepositoryPath.Location = new System.Drawing.Point(140, 15);
			this.labelRepositoryPath.Name = "labelRepositoryPath";
			this.labelRepositoryPath.Size = new System.Drawing.Size(16, 13);
			this.labelRepositoryPath.TabIndex = 10;
			this.labelRepositoryPath.Text = "...";
			// 
			// labelDialect
			// 
			this.labelDialect.AutoEllipsis = true;
			this.labelDialect.BackColor = System.Drawing.SystemColors.Window;
			this.labelDialect.Location = new System.Drawing.Point(2, 44);
			this.labelDialect.Name = "labelDialect";
			this.labelDialect.Size = new System.Drawing.Size(129, 17);
			this.labelDialect.TabIndex = 9;
			this.labelDialect.Text = "Dialect:";
			// 
			// comboBoxDialects
			// 
			this.comboBoxDialects.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxDialects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxDialects.FormattingEnabled = true;
			this.comboBoxDialects.Location = new System.Drawing.Point(137, 41);
			this.comboBoxDialects.Name = "comboBoxDialects";
			this.comboBoxDialects.Size = new System.Drawing.Size(143, 21);
			this.comboBoxDialects.TabIndex = 8;
			// 
			// labelRepository
			// 
			this.labelRepository.AutoEllipsis = true;
			this.labelRepository.BackColor = System.Drawing.SystemColors.Window;
			this.labelRepository.Location = new System.Drawing.Point(2, 16);
			this.labelRepository.Name = "labelRepository";
			this.labelRepository.Size = new System.Drawing.Size(131, 17);
			this.labelRepository.TabIndex = 1;
			this.labelRepository.Text = "Custom Repository:";
			// 
			// labelVersion
			// 
			this.labelVersion.AutoEllipsis = true;
			this.labelVersion.BackColor = System.Drawing.SystemColors.Window;
			this.labelVersion.Location = new System.Drawing.Point(304, 44);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(78, 17);
			this.labelVersion.TabIndex = 7;
			this.labelVersion.Text = "Version:";
			// 
			// comboBoxVersions
			// 
			this.comboBoxVersions.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxVersions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVersions.FormattingEnabled = true;
			this.comboBoxVersions.Location = new System.Drawing.Point(388, 41);
			this.comboBoxVersions.Name = "comboBoxVersions";
			this.comboBoxVersions.Size = new System.Drawing.Size(143, 21);
			this.comboBoxVersions.TabIndex = 6;
			// 
			// groupBoxBody
			// 
			this.groupBoxBody.BackColor = System.Drawing.SystemColors.Window;
			this.groupBoxBody.Controls.Add(this.tabControl);
			this.groupBoxBody.Controls.Add(this.selmerelToolbar);
			this.groupBoxBody.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBoxBody.Location = new System.Drawing.Point(0, 79);
			this.groupBoxBody.Name = "groupBoxBody";
			this.groupBoxBody.Size = new System.Drawing.Size(1150, 776);
			this.groupBoxBody.TabIndex = 1;
			this.groupBoxBody.TabStop = false;
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageMessages);
			this.tabControl.Controls.Add(this.tabPageEDISegments);
			this.tabControl.Controls.Add(this.tabPageEDICompositeElements);
			this.tabControl.Controls.Add(this.tabPageEDIElements);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Location = new System.Drawing.Point(3, 39);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(1144, 734);
			this.tabControl.TabIndex = 0;
			// 
			// tabPageMessages
			// 
			this.tabPageMessages.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageMessages.Controls.Add(this.listBoxMessages);
			this.tabPageMessages.Location = new System.Drawing.Point(4, 22);
			this.tabPageMessages.Name = "tabPageMessages";
			this.tabPageMessages.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageMessages.Size = new System.Drawing.Size(1136, 708);
			this.tabPageMessages.TabIndex = 0;
			this.tabPageMessages.Text = "Transaction Sets";
			// 
			// listBoxMessages
			// 
			this.listBoxMessages.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxMessages.DisplayMember = "DisplayName";
			this.listBoxMessages.Dock = System.Windows.Forms.DockStyle.Left;
			this.listBoxMessages.FormattingEnabled = true;
			this.listBoxMessages.Location = new System.Drawing.Point(3, 3);
			this.listBoxMessages.Name = "listBoxMessages";
			this.listBoxMessages.Size = new System.Drawing.Size(303, 702);
			this.listBoxMessages.Sorted = true;
			this.listBoxMessages.TabIndex = 0;
			// 
			// tabPageEDISegments
			// 
			this.tabPageEDISegments.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageEDISegments.Controls.Add(this.listBoxSegments);
			this.tabPageEDISegments.Location = new System.Drawing.Point(4, 22);
			this.tabPageEDISegments.Name = "tabPageEDISegments";
			this.tabPageEDISegments.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageEDISegments.Size = new System.Drawing.Size(1136, 708);
			this.tabPageEDISegments.TabIndex = 1;
			this.tabPageEDISegments.Text = "Segments";
			// 
			// listBoxSegments
			// 
			this.listBoxSegments.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxSegments.DisplayMember = "DisplayName";
			this.listBoxSegments.Dock = System.Windows.Forms.DockStyle.Left;
			this.listBoxSegments.FormattingEnabled = true;
			this.listBoxSegments.Location = new System.Drawing.Point(3, 3);
			this.listBoxSegments.Name = "listBoxSegments";
			this.listBoxSegments.Size = new System.Drawing.Size(303, 702);
			this.listBoxSegments.Sorted = true;
			this.listBoxSegments.TabIndex = 1;
			// 
			// tabPageEDICompositeElements
			// 
			this.tabPageEDICompositeElements.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageEDICompositeElements.Controls.Add(this.listBoxCompositeElements);
			this.tabPageEDICompositeElements.Location = new System.Drawing.Point(4, 22);
			this.tabPageEDICompositeElements.Name = "tabPageEDICompositeElements";
			this.tabPageEDICompositeElements.Size = new System.Drawing.Size(1136, 708);
			this.tabPageEDICompositeElements.TabIndex = 2;
			this.tabPageEDICompositeElements.Text = "Composite Elements";
			// 
			// listBoxCompositeElements
			// 
			this.listBoxCompositeElements.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxCompositeElements.DisplayMember = "DisplayName";
			this.listBoxCompositeElements.Dock = System.Windows.Forms.DockStyle.Left;
			this.listBoxCompositeElements.FormattingEnabled = true;
			this.listBoxCompositeElements.Location = new System.Drawing.Point(0, 0);
			this.listBoxCompositeElements.Name = "listBoxCompositeElements";
			this.listBoxCompositeElements.Size = new System.Drawing.Size(306, 708);
			this.listBoxCompositeElements.Sorted = true;
			this.listBoxCompositeElements.TabIndex = 1;
			// 
			// tabPageEDIElements
			// 
			this.tabPageEDIElements.BackColor = System.Drawing.SystemColors.Window;
			this.tabPageEDIElements.Controls.Add(this.listBoxElements);
			this.tabPageEDIElements.Location = new System.Drawing.Point(4, 22);
			this.tabPageEDIElements.Name = "tabPageEDIElements";
			this.tabPageEDIElements.Size = new System.Drawing.Size(1136, 708);
			this.tabPageEDIElements.TabIndex = 3;
			this.tabPageEDIElements.Text = "Elements";
			// 
			// listBoxElements
			// 
			this.listBoxElements.BackColor = System.Drawing.SystemColors.Window;
			this.listBoxElements.DisplayMember = "DisplayName";
			this.listBoxElements.Dock = System.Windows.Forms.DockStyle.Left;
			this.listBoxElements.FormattingEnabled = true;
			this.listBoxElements.Location = new System.Drawing.Point(0, 0);
			this.listBoxElements.Name = "listBoxElements";
			this.listBoxElements.Size = new System.Drawing.Size(306, 708);
			this.listBoxElements.Sorted = true;
			this.listBoxElements.TabIndex = 1;
			// 
			// selmerelToolbar
			// 
			this.selmerelToolbar.BackColor = System.Drawing.SystemColors.Window;
			this.selmerelToolbar.Dock = System.Windows.Forms.DockStyle.Top;
			this.selmerelToolbar.Location = new System.Drawing.Point(3, 16);
			this.selmerelToolbar.Name = "selmerelToolbar";
			this.selmerelToolbar.Size = new System.Drawing.Size(1144, 23);
			this.selmerelToolbar.TabIndex = 3;
			this.selmerelToolbar.Text = "selmerelToolbar1";
			// 
			// EdimaintenanceControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.groupBoxBody);
			this.Controls.Add(this.groupBoxCustomRepository);
			this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "EdimaintenanceControl";
			this.Size = new System.Drawing.Size(1150, 855);
			this.groupBoxCustomRepository.ResumeLayout(false);
			this.groupBoxCustomRepository.PerformLayout();
			this.groupBoxBody.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tabPageMessages.ResumeLayout(false);
			this.tabPageEDISegments.ResumeLayout(false);
			this.tabPageEDICompositeElements.ResumeLayout(false);
			this.tabPageEDIElements.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Replaces designer texts with localized resources after the base class runs, including
		/// each list box's DisplayMember, so the shown property name comes from resources.
		/// </summary>
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			labelRepositoryPath.Text = Localizable.Controls.EdimaintenanceControl_labelRepositoryPath_Text;
			labelDialect.Text = Localizable.Controls.EdimaintenanceControl_labelDialect_Text;
			labelRepository.Text = Localizable.Controls.EdimaintenanceControl_labelRepository_Text;
			labelVersion.Text = Localizable.Controls.EdimaintenanceControl_labelVersion_Text;
			tabPageMessages.Text = Localizable.Controls.EdimaintenanceControl_tabPageMessages_Text;
			listBoxMessages.DisplayMember = Localizable.Controls.EdimaintenanceControl_listBoxMessages_DisplayMember;
			tabPageEDISegments.Text = Localizable.Controls.EdimaintenanceControl_tabPageEDISegments_Text;
			listBoxSegments.DisplayMember = Localizable.Controls.EdimaintenanceControl_listBoxSegments_DisplayMember;
			tabPageEDICompositeElements.Text = Localizable.Controls.EdimaintenanceControl_tabPageEDICompositeElements_Text;
			listBoxCompositeElements.DisplayMember = Localizable.Controls.EdimaintenanceControl_listBoxCompositeElements_DisplayMember;
			tabPageEDIElements.Text = Localizable.Controls.EdimaintenanceControl_tabPageEDIElements_Text;
			listBoxElements.DisplayMember = Localizable.Controls.EdimaintenanceControl_listBoxElements_DisplayMember;
			selmerelToolbar.Text = Localizable.Controls.EdimaintenanceControl_selmerelToolbar_Text;
		}
	}
}
