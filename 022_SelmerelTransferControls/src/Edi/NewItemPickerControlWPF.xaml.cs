/*
 * Lets the user pick an EDI segment, composite element or element from a combo box filled by an
 * EdiPersister, then loads the full chosen item and tracks a user-typed name. Init stores the
 * persister, exclusion flag and item type and fills the list through LoadList. Picking an entry
 * loads the item through the matching Load method, copies its name into the text box and raises
 * EdiItemChanged. SetCurrentItem selects an entry from code through RefreshView, which sets
 * _ModifiedByRefresh so the selection handler does not reload anything. Handlers are attached on
 * Loaded and detached on Unloaded.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls.Edi
{
    /// <summary>
    /// Interaction logic for NewItemPickerControlWPF.xaml
    /// </summary>
    public partial class NewItemPickerControlWPF
    {
        /// <summary>
        /// The initial value matches no case in LoadList or the selection handler, so nothing is
        /// loaded until Init sets a known type.
        /// </summary>
        private string ItemType = "Messages";
        public NewItemPickerControlWPF()
        {
          InitializeComponent();
          Loaded += OnLoaded;
          Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
          // Loaded can fire more than once, so the flag keeps the handlers from being attached
          // twice.
          if (_eventAttached) return;
          ComboBoxEdiItem.SelectionChanged += comboBoxEdiItem_SelectedIndexChanged;
          TextBoxName.TextChanged += textBoxName_TextChanged;
          _eventAttached = true;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
          if (!_eventAttached) return;
          ComboBoxEdiItem.SelectionChanged -= comboBoxEdiItem_SelectedIndexChanged;
          TextBoxName.TextChanged -= textBoxName_TextChanged;
          _eventAttached = false;
        }

      public EdiItemInfo CurrentItemInfo { get; private set; }

        public EdiBase EdiItem { get; set; }

        public event EventHandler EdiItemChanged;

        /// <summary>
        /// The parameter hides the property, hence the explicit this.
        /// </summary>
        public void SetCurrentItem(EdiBase EdiItem)
        {
            this.EdiItem = EdiItem;
            RefreshView();
        }

        protected override void RefreshView()
        {
          if(EdiItem is null) return;
        // The SelectedItem assignments below raise SelectionChanged; with the flag set, the
        // handler returns at once instead of reloading the item from the persister and overwriting
        // EdiItem and the name.
        _ModifiedByRefresh = true;
          ComboBoxEdiItem.DisplayMemberPath = "DisplayName";
          // Clearing first means an item with no matching entry ends with nothing selected.
          ComboBoxEdiItem.SelectedItem = null;

            foreach (EdiItemInfo ediItemInfo in ComboBoxEdiItem.Items)
            {
              // Both name and repository must match, so an item whose name exists in two
              // repositories selects only the entry from its own repository.
              if (EdiItem.Name == ediItemInfo.Name && EdiItem.Repository == ediItemInfo.RepositoryType)
              {
                ComboBoxEdiItem.SelectedItem = ediItemInfo;
                break;
              }
            }
            _ModifiedByRefresh = false;
        }

        private bool _ModifiedByRefresh = false;

        private EdiPersister EdiPersister;
        private bool ExcludeCustom = false;

        /// <summary>
        /// Inits the specified persister.
        /// </summary>
        /// <param name="persister">The persister.</param>
        /// <param name="excludeCustom">if set to <c>true</c> [exclude custom].</param>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="showName"></param>
        /// <param name="loadOnlyIfNeeded"></param>
        public void Init(EdiPersister persister, bool excludeCustom, string itemType, bool showName = true, bool loadOnlyIfNeeded = false)
        {
            // Compared before ItemType is overwritten below.
            bool itemHasChanged = (ItemType != itemType);
            EdiPersister = persister;
            this.ExcludeCustom = excludeCustom;
            this.ItemType = itemType;
            Label1.Visibility = TextBoxName.Visibility = showName ? Visibility.Visible : Visibility.Collapsed;
            LabelName.Content = itemType + ":";
            // Skips the reload only when the type is unchanged, the caller passed loadOnlyIfNeeded
            // and the list already has entries. The persister, flag and labels above are updated
            // either way.
            if (!itemHasChanged && loadOnlyIfNeeded && ComboBoxEdiItem.Items.Count > 0) return;
            LoadList();
        }

        /// <summary>
        /// Any other type string leaves ItemsSource as it was.
        /// </summary>
        private void LoadList()
        {
            switch (ItemType)
            {
                case "Segment":
                    LoadSegments();
                    break;
                case "Composite Element":
                    LoadComposites();
                    break;
                case "Element":
                    LoadElements();
                    break;
            }
        }

        /// <summary>
        /// Loads the elements.
        /// </summary>
        private void LoadElements()
        {
            // Init must run first, since it sets EdiPersister and ExcludeCustom.
            ComboBoxEdiItem.ItemsSource = EdiPersister.GetElements(ExcludeCustom);
        }

        /// <summary>
        /// Loads the composites.
        /// </summary>
        private void LoadComposites()
        {
            ComboBoxEdiItem.ItemsSource = EdiPersister.GetCompositeElementInfos(ExcludeCustom);
        }

        /// <summary>
        /// Loads the segments.
        /// </summary>
        private void LoadSegments()
        {
            ComboBoxEdiItem.ItemsSource = EdiPersister.GetSegmentInfos(ExcludeCustom);
        }

        /// <summary>
        /// Changed only by text edits, including the one the selection handler makes when it writes
        /// the loaded item's name into the box.
        /// </summary>
        public string UserProvidedName;

        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            UserProvidedName = TextBoxName.Text;
        }

        private bool _eventAttached;
        private void comboBoxEdiItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // SelectedItem is null after the list is cleared or nothing is picked, and then no
            // load happens.
            CurrentItemInfo = (EdiItemInfo)ComboBoxEdiItem.SelectedItem;
            if (CurrentItemInfo is null) return;
            switch (ItemType)
            {
                case "Segment":
                    LoadCurrentSegment();
                    break;
                case "Composite Element":
                    LoadCurrentCompositeElement();
                    break;
                case "Element":
                    LoadCurrentElement();
                    break;
            }

            // Replaces whatever the user typed, and through TextChanged also resets
            // UserProvidedName to the item's name.
            TextBoxName.Text = EdiItem.Name;
            EdiItemChanged?.Invoke(this, null);
        }

        private void LoadCurrentElement()
        {
            EdiItem = EdiPersister.LoadElement(CurrentItemInfo.Name, CurrentItemInfo.RepositoryType);
        }

        private void LoadCurrentCompositeElement()
        {
            EdiItem = EdiPersister.LoadCompositeElement(CurrentItemInfo.Name, CurrentItemInfo.RepositoryType, false);
        }

        private void LoadCurrentSegment()
        {
            // Unlike the other loads, a segment is loaded for the persister's current Version.
            EdiItem = EdiPersister.LoadSegment(CurrentItemInfo.Name, EdiPersister.Version, CurrentItemInfo.RepositoryType);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            LabelName.Content = Localizable.Controls.NewItemPickerControl_labelName_Text;
            Label1.Content = Localizable.Controls.NewItemPickerControl_label1_Text;
        }
    }
}
