/*
 * Provides a WinForms editor panel for a lookup's cache settings. It reads the lookup behind
 * Action through three interface views, shows the controls for the chosen cache type, and writes
 * each user edit straight back to that lookup. RefreshView copies the lookup's state into the
 * controls while _ModifiedByRefresh is true, and every change handler returns early while that
 * flag is set, so a refresh does not echo its own writes back. Changing the cache-type radio
 * buttons stores the new type, then reruns visibility and option refresh so the matching group box
 * appears with its values.
 */
using System;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    public class EditorControlCachedLookup : BaseDataFlowItemEditorControl
    {
        private GroupBox groupBoxDYnamicCacheOptions;
        private Label label4;
        private ComboBox comboBoxKeyCOlumn;
        private Label label3;
        private Label label2;
        private EnumComboBox enumComboBoxCacheOptions;
        private RadioButton radioButtonCacheAfterFirstUseStatic;
        private RadioButton radioButtonFillCacheAtStartStatic;
        private GroupBox groupBoxStaticCache;
        private Label labelCacheCommitCount;
        /// <summary>
        /// The dynamic and static groups each have their own commit-count box, but both boxes read
        /// and write the single CacheCommitCount property of the lookup.
        /// </summary>
        private NumericUpDown numericUpDownCacheCommitDynamic;
        private Label label1;
        private NumericUpDown numericUpDownCacheCommitStatic;
        private GroupBox groupBoxPersistedCache;
        private CheckBox checkBoxRebuildPersistentCacheOnNextRun;
        private TextBox textBoxCacheFileName;
        private Label label5;
        private Panel panelCacheType;
        private GroupBox groupBoxCacheType;
        private RadioButton radioButtonStaticCaching;
        private RadioButton radioButtonDynamicCaching;
        private RadioButton radioButtonPersistentCaching;
        private RadioButton radioButtonNoCaching;
        private RadioButton radioButtonFillCacheAtStartDynamic;
        private RadioButton radioButtonCacheAfterFirstUseDynamic;
        private Label label7;
        private Label label6;

        public EditorControlCachedLookup()
        {
            // InitializeComponent must run first because it creates the controls that
            // AttachEventHandlers subscribes to; subscribing through a still-null field would
            // throw a NullReferenceException.
            InitializeComponent();
            AttachEventHandlers();
        }

        /// <summary>
        /// Wires the type, load-type and commit-count handlers; the key column, cache option and
        /// rebuild checkbox handlers are wired inside InitializeComponent instead. The static and
        /// dynamic load-type pairs share handlers, so both pairs drive the same LoadType property.
        /// </summary>
        private void AttachEventHandlers()
        {
            radioButtonNoCaching.CheckedChanged += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonStaticCaching.CheckedChanged += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonDynamicCaching.CheckedChanged += radioButtonCachingTypeChanged_CheckedChanged;
            radioButtonPersistentCaching.CheckedChanged += radioButtonCachingTypeChanged_CheckedChanged;

            radioButtonCacheAfterFirstUseDynamic.CheckedChanged += radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonCacheAfterFirstUseStatic.CheckedChanged += radioButtonCacheAfterLoading_CheckedChanged;
            radioButtonFillCacheAtStartStatic.CheckedChanged += radioButtonLoadAllLookupValues_CheckedChanged;
            radioButtonFillCacheAtStartDynamic.CheckedChanged += radioButtonLoadAllLookupValues_CheckedChanged;
            numericUpDownCacheCommitStatic.ValueChanged += numericUpDownStaticCacheCommit_ValueChanged;
            numericUpDownCacheCommitDynamic.ValueChanged += numericUpDownDynamicCacheCommit_ValueChanged;
            // TextChanged is wired as well so that typed digits reach the lookup before the
            // control validates and raises ValueChanged. The handler parses the text itself, since
            // reading Value mid-edit would validate and rewrite the text.
            numericUpDownCacheCommitStatic.TextChanged += numericUpDownCacheCommit_TextChanged;
            numericUpDownCacheCommitDynamic.TextChanged += numericUpDownCacheCommit_TextChanged;
            textBoxCacheFileName.TextChanged += textBoxCacheFileName_TextChanged;
        }

        /// <summary>
        /// Each view is an as-cast of the same Action, so it is null when Action lacks that
        /// interface; EnabledAllowedOptions uses this to decide which cache types can be picked.
        /// </summary>
        private ICachedLookup CachedLookup => Action as ICachedLookup;
        private IPersistedCachedLookup PersistedCachedLookup => Action as IPersistedCachedLookup;
        private IDynamicCachedLookup DynamicCachedLookup => Action as IDynamicCachedLookup;

        protected override void RefreshView()
        {
            base.RefreshView();
            // Set before any control is written so that the handlers ignore these writes, and
            // cleared only after RefreshCacheOptions so the whole copy runs silenced.
            _ModifiedByRefresh = true;
            EnabledAllowedOptions();
            ManageGroupBoxVisibility();
            RefreshCacheOptions();
            _ModifiedByRefresh = false;
        }

        private void RefreshCacheOptions()
        {
            // Checks the radio button for the stored type and fills only that type's options. For
            // None no option fields are touched, and a value not listed here checks nothing.
            switch (CachedLookup.CacheType)
            {
                case LookupCacheType.None:
                    radioButtonNoCaching.Checked = true;
                    return;

                case LookupCacheType.Static:
                    radioButtonStaticCaching.Checked = true;
                    RefreshStaticCachingOptions();
                    return;

                case LookupCacheType.Dynamic:
                    radioButtonDynamicCaching.Checked = true;
                    RefreshDynamicCachingOptions();
                    return;

                case LookupCacheType.Persisted:
                    radioButtonPersistentCaching.Checked = true;
                    RefreshPersistedCachingOptions();
                    return;
            }
        }

        private void ManageGroupBoxVisibility()
        {
            // For Static, Dynamic or Persisted exactly one of the three groups is shown; for None
            // all three are hidden, leaving only the type panel.
            groupBoxDYnamicCacheOptions.Visible = (CachedLookup.CacheType == LookupCacheType.Dynamic);
            groupBoxPersistedCache.Visible = (CachedLookup.CacheType == LookupCacheType.Persisted);
            groupBoxStaticCache.Visible = (CachedLookup.CacheType == LookupCacheType.Static);
        }

        private void EnabledAllowedOptions()
        {
            // No Caching is always offered, while the other types depend on which interfaces
            // Action implements; a lookup that is only an ICachedLookup offers None and Static.
            radioButtonNoCaching.Enabled = true;
            radioButtonStaticCaching.Enabled = CachedLookup != null;
            radioButtonDynamicCaching.Enabled = DynamicCachedLookup != null;
            radioButtonPersistentCaching.Enabled = PersistedCachedLookup != null;
        }

        private void RefreshPersistedCachingOptions()
        {
            checkBoxRebuildPersistentCacheOnNextRun.Checked = PersistedCachedLookup.RebuildPersistentCacheOnNextRun;
            textBoxCacheFileName.Text = PersistedCachedLookup.PersistentCacheFileName;
        }

        private void RefreshDynamicCachingOptions()
        {
            // EnumType is assigned before CurrentEnumValue, giving the combo its enum before a
            // value of it is selected.
            enumComboBoxCacheOptions.EnumType = typeof(DynamicLookupCacheOption);
            enumComboBoxCacheOptions.CurrentEnumValue = DynamicCachedLookup.DynamicLookupCacheOption;
            // The list is filled before SelectedItem is assigned, because a combo only selects an
            // item already in Items; a stored name missing from the list leaves no selection.
            FillCacheKeyColumList();
            comboBoxKeyCOlumn.SelectedItem = DynamicCachedLookup.DynamicCacheKeyColumnName;
            // NumericUpDown.Value throws ArgumentOutOfRangeException for anything outside Minimum
            // 0 to Maximum 1,000,000,000, so a stored count beyond that range fails here.
            numericUpDownCacheCommitDynamic.Value = DynamicCachedLookup.CacheCommitCount;
            radioButtonCacheAfterFirstUseDynamic.Checked = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
            radioButtonFillCacheAtStartDynamic.Checked = CachedLookup.LoadType == LookupCacheLoadType.LoadAtStart;
            numericUpDownCacheCommitDynamic.Value = CachedLookup.CacheCommitCount;
            numericUpDownCacheCommitDynamic.Enabled = true;
        }

        private void RefreshStaticCachingOptions()
        {
            radioButtonCacheAfterFirstUseStatic.Checked = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
            radioButtonFillCacheAtStartStatic.Checked = CachedLookup.LoadType == LookupCacheLoadType.LoadAtStart;
            // The fill-at-start radio still shows the stored LoadType, but it is greyed out when
            // the lookup reports that loading at start is not supported.
            radioButtonFillCacheAtStartStatic.Enabled = CachedLookup.SupportsLoadAtStart;

            numericUpDownCacheCommitStatic.Value = CachedLookup.CacheCommitCount;
            // The count box is editable only while LoadType is LoadOnFirstUse; the two load-type
            // handlers keep it in step after the user changes the load type.
            numericUpDownCacheCommitStatic.Enabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
        }

        private void FillCacheKeyColumList()
        {
            // Without both the database info and the table info there is no schema to read, so the
            // existing items are left as they are.
            if (DynamicCachedLookup.DbInfo == null || DynamicCachedLookup.TableInfo == null)
            {
                return;
            }

            try
            {
                // If the schema query throws, the catch shows the message and Items keeps its
                // previous contents, because Clear has not yet run.
                var table = DynamicCachedLookup.DbInfo.GetProvider().GetTableSchema(DynamicCachedLookup.TableInfo, DynamicCachedLookup.DbInfo);

                comboBoxKeyCOlumn.Items.Clear();

                foreach (TableColumn column in table.Columns)
                {
                    // Only Integer columns are offered, matching the hint in label4; for example,
                    // a table with an Integer Id and a non-integer Name lists just Id.
                    if (column.DataType != DataType.Integer)
                    {
                        continue;
                    }

                    comboBoxKeyCOlumn.Items.Add(column.Name);
                }
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex.Message);
            }
        }

        private void textBoxCacheFileName_TextChanged(object sender, EventArgs e)
        {
            // This is the same guard every handler here uses: it ignores the echo of RefreshView's
            // own writes.
            if (_ModifiedByRefresh)
            {
                return;
            }

            PersistedCachedLookup.PersistentCacheFileName = textBoxCacheFileName.Text;
        }

        private void enumComboBoxCacheOptions_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            DynamicCachedLookup.DynamicLookupCacheOption = (DynamicLookupCacheOption)enumComboBoxCacheOptions.CurrentEnumValue;
        }

        private void comboBoxKeyCOlumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection is skipped rather than written, leaving the stored key column name
            // unchanged.
            if (_ModifiedByRefresh || comboBoxKeyCOlumn.SelectedItem == null)
            {
                return;
            }

            DynamicCachedLookup.DynamicCacheKeyColumnName = comboBoxKeyCOlumn.SelectedItem.ToString();
        }

        private void radioButtonCacheAfterLoading_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // CheckedChanged fires both when this button gains its check and when it loses it, so
            // the load type follows the button's new state. Clicking Fill at Start unchecks this
            // button, which gives LoadAtStart, and the Fill handler also gives LoadAtStart, so the
            // pair agree whichever fires first.
            var radioButton = (RadioButton)sender;
            CachedLookup.LoadType = radioButton.Checked ? LookupCacheLoadType.LoadOnFirstUse : LookupCacheLoadType.LoadAtStart;
            // Only the static count box is toggled here, even for the dynamic radios; the dynamic
            // box keeps the Enabled value that RefreshDynamicCachingOptions gave it.
            numericUpDownCacheCommitStatic.Enabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
        }

        private void radioButtonLoadAllLookupValues_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var radioButton = (RadioButton)sender;
            // This mirrors the first-use handler with the mapping inverted: checked means
            // LoadAtStart and unchecked means LoadOnFirstUse.
            CachedLookup.LoadType = radioButton.Checked ? LookupCacheLoadType.LoadAtStart : LookupCacheLoadType.LoadOnFirstUse;
            numericUpDownCacheCommitStatic.Enabled = CachedLookup.LoadType == LookupCacheLoadType.LoadOnFirstUse;
        }

        private void radioButtonCachingTypeChanged_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // A type change raises this handler for both the button losing its check and the one
            // gaining it, and SetCacheType reads whichever button is checked at that moment rather
            // than the sender.
            SetCacheType();
            ManageGroupBoxVisibility();
            // This path runs with the refresh flag clear, so the control writes inside
            // RefreshCacheOptions raise their handlers and store the values just read back into
            // the lookup.
            RefreshCacheOptions();
        }

        private void SetCacheType()
        {
            // The buttons are tested in group order; if none of the four is checked, CacheType
            // keeps its old value.
            if (radioButtonNoCaching.Checked)
            {
                CachedLookup.CacheType = LookupCacheType.None;
                return;
            }

            if (radioButtonStaticCaching.Checked)
            {
                CachedLookup.CacheType = LookupCacheType.Static;
                return;
            }

            if (radioButtonDynamicCaching.Checked)
            {
                CachedLookup.CacheType = LookupCacheType.Dynamic;
                return;
            }

            if (radioButtonPersistentCaching.Checked)
            {
                CachedLookup.CacheType = LookupCacheType.Persisted;
            }
        }

        private void numericUpDownStaticCacheCommit_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Value always lies within 0 to 1,000,000,000 here, so the cast to int loses nothing.
            CachedLookup.CacheCommitCount = (int)numericUpDownCacheCommitStatic.Value;
        }

        private void numericUpDownDynamicCacheCommit_ValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // Writes the same CacheCommitCount property as the static box; the two boxes differ
            // only in which group shows them.
            CachedLookup.CacheCommitCount = (int)numericUpDownCacheCommitDynamic.Value;
        }

        private void numericUpDownCacheCommit_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var box = (NumericUpDown)sender;
            // Text is stored only if it parses as an int inside the box's range. With Minimum 0
            // and Maximum 1,000,000,000, "1500" is stored, "-5" and "2000000000" fail the bounds,
            // and "3000000000" and "12a" fail to parse, leaving the last count in place.
            if (int.TryParse(box.Text, out int count) && count >= box.Minimum && count <= box.Maximum)
            {
                CachedLookup.CacheCommitCount = count;
            }
        }

        private void checkBoxRebuildPersistentCacheOnNextRun_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            PersistedCachedLookup.RebuildPersistentCacheOnNextRun = checkBoxRebuildPersistentCacheOnNextRun.Checked;
        }

        protected override void LocalizeStrings()
        {
            // Base strings are set first, and then the literal captions assigned in
            // InitializeComponent are replaced with localized ones, so caption changes belong in
            // the resource strings.
            base.LocalizeStrings();
            groupBoxDYnamicCacheOptions.Text = Localizable.Controls.EditorControlCachedLookup_groupBoxDYnamicCacheOptions_Text;
            radioButtonFillCacheAtStartDynamic.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonFillCacheAtStartDynamic_Text;
            radioButtonCacheAfterFirstUseDynamic.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonCacheAfterFirstUseDynamic_Text;
            label1.Text = Localizable.Controls.EditorControlCachedLookup_label1_Text;
            label4.Text = Localizable.Controls.EditorControlCachedLookup_label4_Text;
            label3.Text = Localizable.Controls.EditorControlCachedLookup_label3_Text;
            label2.Text = Localizable.Controls.EditorControlCachedLookup_label2_Text;
            radioButtonCacheAfterFirstUseStatic.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonCacheAfterFirstUseStatic_Text;
            radioButtonFillCacheAtStartStatic.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonFillCacheAtStartStatic_Text;
            groupBoxStaticCache.Text = Localizable.Controls.EditorControlCachedLookup_groupBoxStaticCache_Text;
            labelCacheCommitCount.Text = Localizable.Controls.EditorControlCachedLookup_labelCacheCommitCount_Text;
            groupBoxPersistedCache.Text = Localizable.Controls.EditorControlCachedLookup_groupBoxPersistedCache_Text;
            label5.Text = Localizable.Controls.EditorControlCachedLookup_label5_Text;
            checkBoxRebuildPersistentCacheOnNextRun.Text = Localizable.Controls.EditorControlCachedLookup_checkBoxRebuildPersistentCacheOnNextRun_Text;
            groupBoxCacheType.Text = Localizable.Controls.EditorControlCachedLookup_groupBoxCacheType_Text;
            radioButtonStaticCaching.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonStaticCaching_Text;
            radioButtonDynamicCaching.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonDynamicCaching_Text;
            radioButtonPersistentCaching.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonPersistentCaching_Text;
            radioButtonNoCaching.Text = Localizable.Controls.EditorControlCachedLookup_radioButtonNoCaching_Text;
            label6.Text = Localizable.Controls.EditorControlCachedLookup_label6_Text;
            label7.Text = Localizable.Controls.EditorControlCachedLookup_label7_Text;
        }

        protected override void Dispose(bool disposing)
        {
            // On an explicit dispose, releases the components container when one exists, then lets
            // the base release the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the four top-docked sections are added in reverse because WinForms
        /// docks the last-added control first, which stacks the type panel at y 0, then Static at
        /// 127, Dynamic at 229 and Persisted at 361. Both commit boxes keep the default Minimum of
        /// 0 with a Maximum of 1,000,000,000, the range the TextChanged handler checks.
        /// </summary>
        private void InitializeComponent()
        {
            groupBoxDYnamicCacheOptions = new GroupBox();
            label7 = new Label();
            radioButtonFillCacheAtStartDynamic = new RadioButton();
            radioButtonCacheAfterFirstUseDynamic = new RadioButton();
            numericUpDownCacheCommitDynamic = new NumericUpDown();
            label1 = new Label();
            label4 = new Label();
            comboBoxKeyCOlumn = new ComboBox();
            label3 = new Label();
            label2 = new Label();
            enumComboBoxCacheOptions = new EnumComboBox();
            radioButtonCacheAfterFirstUseStatic = new RadioButton();
            radioButtonFillCacheAtStartStatic = new RadioButton();
            groupBoxStaticCache = new GroupBox();
            label6 = new Label();
            numericUpDownCacheCommitStatic = new NumericUpDown();
            labelCacheCommitCount = new Label();
            groupBoxPersistedCache = new GroupBox();
            textBoxCacheFileName = new TextBox();
            label5 = new Label();
            checkBoxRebuildPersistentCacheOnNextRun = new CheckBox();
            panelCacheType = new Panel();
            groupBoxCacheType = new GroupBox();
            radioButtonStaticCaching = new RadioButton();
            radioButtonDynamicCaching = new RadioButton();
            radioButtonPersistentCaching = new RadioButton();
            radioButtonNoCaching = new RadioButton();
            groupBoxDYnamicCacheOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCacheCommitDynamic).BeginInit();
            groupBoxStaticCache.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCacheCommitStatic).BeginInit();
            groupBoxPersistedCache.SuspendLayout();
            panelCacheType.SuspendLayout();
            groupBoxCacheType.SuspendLayout();
            SuspendLayout();
            //
            // groupBoxDYnamicCacheOptions
            //
            groupBoxDYnamicCacheOptions.BackColor = System.Drawing.SystemColors.Window;
            groupBoxDYnamicCacheOptions.Controls.Add(label7);
            groupBoxDYnamicCacheOptions.Controls.Add(radioButtonFillCacheAtStartDynamic);
            groupBoxDYnamicCacheOptions.Controls.Add(radioButtonCacheAfterFirstUseDynamic);
            groupBoxDYnamicCacheOptions.Controls.Add(numericUpDownCacheCommitDynamic);
            groupBoxDYnamicCacheOptions.Controls.Add(label1);
            groupBoxDYnamicCacheOptions.Controls.Add(label4);
            groupBoxDYnamicCacheOptions.Controls.Add(comboBoxKeyCOlumn);
            groupBoxDYnamicCacheOptions.Controls.Add(label3);
            groupBoxDYnamicCacheOptions.Controls.Add(label2);
            groupBoxDYnamicCacheOptions.Controls.Add(enumComboBoxCacheOptions);
            groupBoxDYnamicCacheOptions.Dock = DockStyle.Top;
            groupBoxDYnamicCacheOptions.Location = new System.Drawing.Point(0, 229);
            groupBoxDYnamicCacheOptions.Margin = new Padding(2, 2, 2, 2);
            groupBoxDYnamicCacheOptions.Name = "groupBoxDYnamicCacheOptions";
            groupBoxDYnamicCacheOptions.Padding = new Padding(2, 2, 2, 2);
            groupBoxDYnamicCacheOptions.Size = new System.Drawing.Size(588, 132);
            groupBoxDYnamicCacheOptions.TabIndex = 0;
            groupBoxDYnamicCacheOptions.TabStop = false;
            groupBoxDYnamicCacheOptions.Text = "Dynamic Cache";
            //
            // label7
            //
            label7.BackColor = System.Drawing.SystemColors.Window;
            label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label7.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            label7.Location = new System.Drawing.Point(288, 76);
            label7.Margin = new Padding(2, 0, 2, 0);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(292, 17);
            label7.TabIndex = 32;
            label7.Text = "(Interval for committing items to local cache)";
            //
            // radioButtonFillCacheAtStartDynamic
            //
            radioButtonFillCacheAtStartDynamic.AutoSize = true;
            radioButtonFillCacheAtStartDynamic.BackColor = System.Drawing.SystemColors.Window;
            radioButtonFillCacheAtStartDynamic.Location = new System.Drawing.Point(22, 27);
            radioButtonFillCacheAtStartDynamic.Margin = new Padding(2, 2, 2, 2);
            radioButtonFillCacheAtStartDynamic.Name = "radioButtonFillCacheAtStartDynamic";
            radioButtonFillCacheAtStartDynamic.Size = new System.Drawing.Size(222, 17);
            radioButtonFillCacheAtStartDynamic.TabIndex = 8;
            radioButtonFillCacheAtStartDynamic.TabStop = true;
            radioButtonFillCacheAtStartDynamic.Text = "Fill Cache With All Lookup Values at Start";
            radioButtonFillCacheAtStartDynamic.UseVisualStyleBackColor = false;
            //
            // radioButtonCacheAfterFirstUseDynamic
            //
            radioButtonCacheAfterFirstUseDynamic.AutoSize = true;
            radioButtonCacheAfterFirstUseDynamic.BackColor = System.Drawing.SystemColors.Window;
            radioButtonCacheAfterFirstUseDynamic.Location = new System.Drawing.Point(22, 48);
            radioButtonCacheAfterFirstUseDynamic.Margin = new Padding(2, 2, 2, 2);
            radioButtonCacheAfterFirstUseDynamic.Name = "radioButtonCacheAfterFirstUseDynamic";
            radioButtonCacheAfterFirstUseDynamic.Size = new System.Drawing.Size(125, 17);
            radioButtonCacheAfterFirstUseDynamic.TabIndex = 9;
            radioButtonCacheAfterFirstUseDynamic.TabStop = true;
            radioButtonCacheAfterFirstUseDynamic.Text = "Cache After First Use";
            radioButtonCacheAfterFirstUseDynamic.UseVisualStyleBackColor = false;
            //
            // numericUpDownCacheCommitDynamic
            //
            numericUpDownCacheCommitDynamic.BackColor = System.Drawing.SystemColors.Window;
            numericUpDownCacheCommitDynamic.Location = new System.Drawing.Point(152, 73);
            numericUpDownCacheCommitDynamic.Maximum = new decimal(new int[]
            {
                1000000000,
                0,
                0,
                0
            });
            numericUpDownCacheCommitDynamic.Name = "numericUpDownCacheCommitDynamic";
            numericUpDownCacheCommitDynamic.Size = new System.Drawing.Size(132, 20);
            numericUpDownCacheCommitDynamic.TabIndex = 10;
            //
            // label1
            //
            label1.BackColor = System.Drawing.SystemColors.Window;
            label1.Location = new System.Drawing.Point(16, 76);
            label1.Margin = new Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(130, 17);
            label1.TabIndex = 0;
            label1.Text = "Cache Commit Count:";
            //
            // label4
            //
            label4.BackColor = System.Drawing.SystemColors.Window;
            label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            label4.Location = new System.Drawing.Point(288, 107);
            label4.Margin = new Padding(2, 0, 2, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(292, 17);
            label4.TabIndex = 20;
            label4.Text = "(Only columns with integer data type are allowed)";
            //
            // comboBoxKeyCOlumn
            //
            comboBoxKeyCOlumn.BackColor = System.Drawing.SystemColors.Window;
            comboBoxKeyCOlumn.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxKeyCOlumn.FormattingEnabled = true;
            comboBoxKeyCOlumn.Location = new System.Drawing.Point(150, 102);
            comboBoxKeyCOlumn.Margin = new Padding(2, 2, 2, 2);
            comboBoxKeyCOlumn.Name = "comboBoxKeyCOlumn";
            comboBoxKeyCOlumn.Size = new System.Drawing.Size(132, 21);
            comboBoxKeyCOlumn.TabIndex = 11;
            comboBoxKeyCOlumn.SelectedIndexChanged += comboBoxKeyCOlumn_SelectedIndexChanged;
            //
            // label3
            //
            label3.BackColor = System.Drawing.SystemColors.Window;
            label3.Location = new System.Drawing.Point(16, 105);
            label3.Margin = new Padding(2, 0, 2, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(129, 17);
            label3.TabIndex = 0;
            label3.Text = "Cache Key Column:";
            //
            // label2
            //
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.SystemColors.Window;
            label2.Location = new System.Drawing.Point(19, 136);
            label2.Margin = new Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(75, 13);
            label2.TabIndex = 17;
            label2.Text = "Cache Option:";
            //
            // enumComboBoxCacheOptions
            //
            enumComboBoxCacheOptions.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            enumComboBoxCacheOptions.AutoCompleteSource = AutoCompleteSource.ListItems;
            enumComboBoxCacheOptions.BackColor = System.Drawing.SystemColors.Window;
            enumComboBoxCacheOptions.DropDownStyle = ComboBoxStyle.DropDownList;
            enumComboBoxCacheOptions.FormattingEnabled = true;
            enumComboBoxCacheOptions.Location = new System.Drawing.Point(150, 133);
            enumComboBoxCacheOptions.Margin = new Padding(2, 2, 2, 2);
            enumComboBoxCacheOptions.Name = "enumComboBoxCacheOptions";
            enumComboBoxCacheOptions.Size = new System.Drawing.Size(132, 21);
            enumComboBoxCacheOptions.TabIndex = 16;
            enumComboBoxCacheOptions.SelectedIndexChanged += enumComboBoxCacheOptions_SelectedIndexChanged;
            //
            // radioButtonCacheAfterFirstUseStatic
            //
            radioButtonCacheAfterFirstUseStatic.AutoSize = true;
            radioButtonCacheAfterFirstUseStatic.BackColor = System.Drawing.SystemColors.Window;
            radioButtonCacheAfterFirstUseStatic.Location = new System.Drawing.Point(19, 47);
            radioButtonCacheAfterFirstUseStatic.Margin = new Padding(2, 2, 2, 2);
            radioButtonCacheAfterFirstUseStatic.Name = "radioButtonCacheAfterFirstUseStatic";
            radioButtonCacheAfterFirstUseStatic.Size = new System.Drawing.Size(125, 17);
            radioButtonCacheAfterFirstUseStatic.TabIndex = 6;
            radioButtonCacheAfterFirstUseStatic.TabStop = true;
            radioButtonCacheAfterFirstUseStatic.Text = "Cache After First Use";
            radioButtonCacheAfterFirstUseStatic.UseVisualStyleBackColor = false;
            //
            // radioButtonFillCacheAtStartStatic
            //
            radioButtonFillCacheAtStartStatic.AutoSize = true;
            radioButtonFillCacheAtStartStatic.BackColor = System.Drawing.SystemColors.Window;
            radioButtonFillCacheAtStartStatic.Location = new System.Drawing.Point(19, 22);
            radioButtonFillCacheAtStartStatic.Margin = new Padding(2, 2, 2, 2);
            radioButtonFillCacheAtStartStatic.Name = "radioButtonFillCacheAtStartStatic";
            radioButtonFillCacheAtStartStatic.Size = new System.Drawing.Size(222, 17);
            radioButtonFillCacheAtStartStatic.TabIndex = 5;
            radioButtonFillCacheAtStartStatic.TabStop = true;
            radioButtonFillCacheAtStartStatic.Text = "Fill Cache With All Lookup Values at Start";
            radioButtonFillCacheAtStartStatic.UseVisualStyleBackColor = false;
            //
            // groupBoxStaticCache
            //
            groupBoxStaticCache.BackColor = System.Drawing.SystemColors.Window;
            groupBoxStaticCache.Controls.Add(label6);
            groupBoxStaticCache.Controls.Add(numericUpDownCacheCommitStatic);
            groupBoxStaticCache.Controls.Add(labelCacheCommitCount);
            groupBoxStaticCache.Controls.Add(radioButtonCacheAfterFirstUseStatic);
            groupBoxStaticCache.Controls.Add(radioButtonFillCacheAtStartStatic);
            groupBoxStaticCache.Dock = DockStyle.Top;
            groupBoxStaticCache.Location = new System.Drawing.Point(0, 127);
            groupBoxStaticCache.Name = "groupBoxStaticCache";
            groupBoxStaticCache.Size = new System.Drawing.Size(588, 102);
            groupBoxStaticCache.TabIndex = 0;
            groupBoxStaticCache.TabStop = false;
            groupBoxStaticCache.Text = "Static Cache";
            //
            // label6
            //
            label6.BackColor = System.Drawing.SystemColors.Window;
            label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            label6.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            label6.Location = new System.Drawing.Point(288, 75);
            label6.Margin = new Padding(2, 0, 2, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(292, 17);
            label6.TabIndex = 26;
            label6.Text = "(Interval for committing items to local cache)";
            //
            // numericUpDownCacheCommitStatic
            //
            numericUpDownCacheCommitStatic.BackColor = System.Drawing.SystemColors.Window;
            numericUpDownCacheCommitStatic.Location = new System.Drawing.Point(150, 71);
            numericUpDownCacheCommitStatic.Maximum = new decimal(new int[]
            {
                1000000000,
                0,
                0,
                0
            });
            numericUpDownCacheCommitStatic.Name = "numericUpDownCacheCommitStatic";
            numericUpDownCacheCommitStatic.Size = new System.Drawing.Size(132, 20);
            numericUpDownCacheCommitStatic.TabIndex = 7;
            //
            // labelCacheCommitCount
            //
            labelCacheCommitCount.BackColor = System.Drawing.SystemColors.Window;
            labelCacheCommitCount.Location = new System.Drawing.Point(16, 72);
            labelCacheCommitCount.Margin = new Padding(2, 0, 2, 0);
            labelCacheCommitCount.Name = "labelCacheCommitCount";
            labelCacheCommitCount.Size = new System.Drawing.Size(128, 17);
            labelCacheCommitCount.TabIndex = 0;
            labelCacheCommitCount.Text = "Cache Commit Count:";
            //
            // groupBoxPersistedCache
            //
            groupBoxPersistedCache.BackColor = System.Drawing.SystemColors.Window;
            groupBoxPersistedCache.Controls.Add(textBoxCacheFileName);
            groupBoxPersistedCache.Controls.Add(label5);
            groupBoxPersistedCache.Controls.Add(checkBoxRebuildPersistentCacheOnNextRun);
            groupBoxPersistedCache.Dock = DockStyle.Top;
            groupBoxPersistedCache.Location = new System.Drawing.Point(0, 361);
            groupBoxPersistedCache.Margin = new Padding(2, 2, 2, 2);
            groupBoxPersistedCache.Name = "groupBoxPersistedCache";
            groupBoxPersistedCache.Padding = new Padding(2, 2, 2, 2);
            groupBoxPersistedCache.Size = new System.Drawing.Size(588, 96);
            groupBoxPersistedCache.TabIndex = 0;
            groupBoxPersistedCache.TabStop = false;
            groupBoxPersistedCache.Text = "Persisted Cache";
            //
            // textBoxCacheFileName
            //
            textBoxCacheFileName.BackColor = System.Drawing.SystemColors.Window;
            textBoxCacheFileName.Location = new System.Drawing.Point(147, 57);
            textBoxCacheFileName.Name = "textBoxCacheFileName";
            textBoxCacheFileName.Size = new System.Drawing.Size(384, 20);
            textBoxCacheFileName.TabIndex = 13;
            //
            // label5
            //
            label5.BackColor = System.Drawing.SystemColors.Window;
            label5.Location = new System.Drawing.Point(19, 57);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(119, 17);
            label5.TabIndex = 0;
            label5.Text = "Cache File Name:";
            //
            // checkBoxRebuildPersistentCacheOnNextRun
            //
            checkBoxRebuildPersistentCacheOnNextRun.AutoSize = true;
            checkBoxRebuildPersistentCacheOnNextRun.BackColor = System.Drawing.SystemColors.Window;
            checkBoxRebuildPersistentCacheOnNextRun.Location = new System.Drawing.Point(19, 28);
            checkBoxRebuildPersistentCacheOnNextRun.Name = "checkBoxRebuildPersistentCacheOnNextRun";
            checkBoxRebuildPersistentCacheOnNextRun.Size = new System.Drawing.Size(210, 17);
            checkBoxRebuildPersistentCacheOnNextRun.TabIndex = 12;
            checkBoxRebuildPersistentCacheOnNextRun.Text = "Rebuild Persistent Cache on Next Run";
            checkBoxRebuildPersistentCacheOnNextRun.UseVisualStyleBackColor = false;
            checkBoxRebuildPersistentCacheOnNextRun.CheckedChanged += checkBoxRebuildPersistentCacheOnNextRun_CheckedChanged;
            //
            // panelCacheType
            //
            panelCacheType.BackColor = System.Drawing.SystemColors.Window;
            panelCacheType.Controls.Add(groupBoxCacheType);
            panelCacheType.Dock = DockStyle.Top;
            panelCacheType.Location = new System.Drawing.Point(0, 0);
            panelCacheType.Name = "panelCacheType";
            panelCacheType.Size = new System.Drawing.Size(588, 127);
            panelCacheType.TabIndex = 25;
            //
            // groupBoxCacheType
            //
            groupBoxCacheType.BackColor = System.Drawing.SystemColors.Window;
            groupBoxCacheType.Controls.Add(radioButtonStaticCaching);
            groupBoxCacheType.Controls.Add(radioButtonDynamicCaching);
            groupBoxCacheType.Controls.Add(radioButtonPersistentCaching);
            groupBoxCacheType.Controls.Add(radioButtonNoCaching);
            groupBoxCacheType.Dock = DockStyle.Fill;
            groupBoxCacheType.Location = new System.Drawing.Point(0, 0);
            groupBoxCacheType.Name = "groupBoxCacheType";
            groupBoxCacheType.Size = new System.Drawing.Size(588, 127);
            groupBoxCacheType.TabIndex = 0;
            groupBoxCacheType.TabStop = false;
            groupBoxCacheType.Text = "Lookup Cache Type";
            //
            // radioButtonStaticCaching
            //
            radioButtonStaticCaching.AutoSize = true;
            radioButtonStaticCaching.BackColor = System.Drawing.SystemColors.Window;
            radioButtonStaticCaching.Location = new System.Drawing.Point(19, 50);
            radioButtonStaticCaching.Margin = new Padding(2, 2, 2, 2);
            radioButtonStaticCaching.Name = "radioButtonStaticCaching";
            radioButtonStaticCaching.Size = new System.Drawing.Size(52, 17);
            radioButtonStaticCaching.TabIndex = 2;
            radioButtonStaticCaching.TabStop = true;
            radioButtonStaticCaching.Text = "Static";
            radioButtonStaticCaching.UseVisualStyleBackColor = false;
            //
            // radioButtonDynamicCaching
            //
            radioButtonDynamicCaching.AutoSize = true;
            radioButtonDynamicCaching.BackColor = System.Drawing.SystemColors.Window;
            radioButtonDynamicCaching.Location = new System.Drawing.Point(19, 71);
            radioButtonDynamicCaching.Margin = new Padding(2, 2, 2, 2);
            radioButtonDynamicCaching.Name = "radioButtonDynamicCaching";
            radioButtonDynamicCaching.Size = new System.Drawing.Size(66, 17);
            radioButtonDynamicCaching.TabIndex = 3;
            radioButtonDynamicCaching.TabStop = true;
            radioButtonDynamicCaching.Text = "Dynamic";
            radioButtonDynamicCaching.UseVisualStyleBackColor = false;
            //
            // radioButtonPersistentCaching
            //
            radioButtonPersistentCaching.AutoSize = true;
            radioButtonPersistentCaching.BackColor = System.Drawing.SystemColors.Window;
            radioButtonPersistentCaching.Location = new System.Drawing.Point(19, 92);
            radioButtonPersistentCaching.Margin = new Padding(2, 2, 2, 2);
            radioButtonPersistentCaching.Name = "radioButtonPersistentCaching";
            radioButtonPersistentCaching.Size = new System.Drawing.Size(71, 17);
            radioButtonPersistentCaching.TabIndex = 4;
            radioButtonPersistentCaching.TabStop = true;
            radioButtonPersistentCaching.Text = "Persistent";
            radioButtonPersistentCaching.UseVisualStyleBackColor = false;
            //
            // radioButtonNoCaching
            //
            radioButtonNoCaching.AutoSize = true;
            radioButtonNoCaching.BackColor = System.Drawing.SystemColors.Window;
            radioButtonNoCaching.Location = new System.Drawing.Point(19, 29);
            radioButtonNoCaching.Margin = new Padding(2, 2, 2, 2);
            radioButtonNoCaching.Name = "radioButtonNoCaching";
            radioButtonNoCaching.Size = new System.Drawing.Size(81, 17);
            radioButtonNoCaching.TabIndex = 1;
            radioButtonNoCaching.TabStop = true;
            radioButtonNoCaching.Text = "No Caching";
            radioButtonNoCaching.UseVisualStyleBackColor = false;
            //
            // EditorControlCachedLookup
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxPersistedCache);
            Controls.Add(groupBoxDYnamicCacheOptions);
            Controls.Add(groupBoxStaticCache);
            Controls.Add(panelCacheType);
            Margin = new Padding(2, 2, 2, 2);
            Name = "EditorControlCachedLookup";
            Size = new System.Drawing.Size(588, 455);
            groupBoxDYnamicCacheOptions.ResumeLayout(false);
            groupBoxDYnamicCacheOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCacheCommitDynamic).EndInit();
            groupBoxStaticCache.ResumeLayout(false);
            groupBoxStaticCache.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDownCacheCommitStatic).EndInit();
            groupBoxPersistedCache.ResumeLayout(false);
            groupBoxPersistedCache.PerformLayout();
            panelCacheType.ResumeLayout(false);
            groupBoxCacheType.ResumeLayout(false);
            groupBoxCacheType.PerformLayout();
            ResumeLayout(false);
        }
    }
}
