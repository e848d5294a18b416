/*
 * Provides a drop-down button whose popup is a checked list box, so the user can tick several
 * string entries. A MultiSelectItems object holds the entries on offer and the ones checked.
 * Assigning it or calling RefreshView copies both into the list box, and closing the popup copies
 * the ticks back. After either step the button text is rebuilt as a comma-separated list of
 * checked entries, or a localized placeholder when none is checked.
 */
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.Misc;

namespace Selmerel.WindowsControls
{
    public class MultiSelectDropDown : UltraDropDownButton
    {
        #region Constructors

        public MultiSelectDropDown()
        {
            InitializeComponent();
            ClosedUp += MultiSelect_ClosedUp;
        }

        public MultiSelectDropDown(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            ClosedUp += MultiSelect_ClosedUp;
        }

        #endregion

        #region Visual Properties

        /// <summary>
        /// Shared with callers by reference; the close handler changes its CheckedItems list in
        /// place.
        /// </summary>
        private MultiSelectItems _Items = new MultiSelectItems();

        [Browsable(false)]
        public MultiSelectItems Items
        {
            get
            {
                return _Items;
            }
            set
            {
                _Items = value;
                RefreshView();
            }
        }

        public void RefreshView()
        {
            // Entries must be loaded before checks are applied, because SetCheckedItems only
            // checks entries already present in the list box.
            SetDropDownItems(_Items.DropDownItems);
            SetCheckedItems(_Items.CheckedItems);
            ShowUltraDropdownButtonKeysWithCSVListOfKeys();
        }

        private void SetCheckedItems(List<string> value)
        {
            if (value == null)
            {
                return;
            }
            // This method only sets checks and never clears them, so earlier checks survive only
            // when the list was not repopulated.
            foreach (string item in value)
            {
                if (checkedListBoxKeys.Items.Contains(item))
                {
                    checkedListBoxKeys.SetItemChecked(checkedListBoxKeys.Items.IndexOf(item), true);
                }
            }
        }

        private void SetDropDownItems(List<string> value)
        {
            if (value == null)
            {
                return;
            }
            // A null list returns above and leaves the current entries and checks in place;
            // otherwise clearing drops every entry and check before refilling.
            checkedListBoxKeys.Items.Clear();
            foreach (string item in value)
            {
                checkedListBoxKeys.Items.Add(item);
            }
        }
        private void MultiSelect_ClosedUp(object sender, EventArgs e)
        {
            if (_Items == null)
            {
                return;
            }
            // Clearing and refilling the same list, instead of assigning a new one, keeps callers'
            // references current; entries follow list box order.
            _Items.CheckedItems.Clear();
            foreach (Object item in checkedListBoxKeys.CheckedItems)
            {
                _Items.CheckedItems.Add(item.ToString());
            }
            ShowUltraDropdownButtonKeysWithCSVListOfKeys();
        }

        private void ShowUltraDropdownButtonKeysWithCSVListOfKeys()
        {
            if (_Items.CheckedItems == null)
            {
                return;
            }
            // Joins with a comma and a space, e.g. A and B give "A, B"; an empty result falls back
            // to the localized text.
            string tmpStr = string.Empty;
            foreach (string item in _Items.CheckedItems)
            {
                if (tmpStr != string.Empty)
                {
                    tmpStr += ", ";
                }
                tmpStr += item;
            }
            if (tmpStr == string.Empty)
            {
                tmpStr = Localizable.Strings.NotSelected;
            }
            Text = tmpStr;
        }

        #endregion
        #region Localization Helpers
        protected void LocalizeStrings()
        {
        }
        #endregion

        #region Component Designer generated code

        private CheckedListBox checkedListBoxKeys;
        private UltraPopupControlContainer ultraPopupControlContainerForKeys;
        private IContainer components;

        /// <summary>
        /// components owns the popup container, so disposing it releases the popup along with this
        /// button.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
           
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            checkedListBoxKeys = new CheckedListBox();
            ultraPopupControlContainerForKeys = new UltraPopupControlContainer(components);
            checkedListBoxKeys.FormattingEnabled = true;
            checkedListBoxKeys.Location = new System.Drawing.Point(8, 8);
            checkedListBoxKeys.Name = "checkedListBoxKeys";
            checkedListBoxKeys.Size = new System.Drawing.Size(210, 94);
            checkedListBoxKeys.TabIndex = 7;
            checkedListBoxKeys.Visible = false;
            checkedListBoxKeys.HorizontalScrollbar = true;
            checkedListBoxKeys.CheckOnClick = true;
            ultraPopupControlContainerForKeys.PopupControl = checkedListBoxKeys;
            BackColor = System.Drawing.SystemColors.ButtonFace;
            ButtonStyle = Infragistics.Win.UIElementButtonStyle.Button;
            Location = new System.Drawing.Point(680, 4);
            Name = "ultraDropDownButtonForKeys";
            PopupItemKey = "checkedListBoxKeys";
            PopupItemProvider = ultraPopupControlContainerForKeys;
            Size = new System.Drawing.Size(210, 21);
            UseOsThemes = Infragistics.Win.DefaultableBoolean.True;
            Text = "Not Selected";
        }
        #endregion
    }

    /// <summary>
    /// Plain model for MultiSelectDropDown: the entries on offer and the checked subset, both as
    /// display strings.
    /// </summary>
    public class MultiSelectItems
    {
        #region Extrapolated Items
        private List<string> _CheckedItems = new List<string>();
        public List<string> CheckedItems
        {
            get
            {
                return _CheckedItems;
            }
            set
            {
                // Ignoring null keeps CheckedItems non-null for ToString and the drop-down's close
                // handler, which use it without checking.
                if (value == null)
                {
                    return;
                }
                _CheckedItems = value;
            }
        }
        #endregion
        #region Settings Items
        private List<string> _DropDownItems = new List<string>();
        public List<string> DropDownItems
        {
            get
            {
                return _DropDownItems;
            }
            set
            {
                _DropDownItems = value;
            }
        }
        #endregion
        public override string ToString()
        {
            string tmpStr = string.Empty;
           
                // Uses the same comma-joined format as the button text, but returns an empty
                // string when nothing is checked.
                foreach (string item in CheckedItems)
                {
                    if (tmpStr != string.Empty) tmpStr += ", ";
                    tmpStr += item;
                }
            
            return tmpStr;
        }
    }
}
