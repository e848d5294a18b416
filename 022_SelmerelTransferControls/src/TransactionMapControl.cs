/*
 * Edits a TransactionMap, which is the base control's current instance, for one EDI partner in two
 * panes: an external version and transaction, and a local version and transaction used only when
 * the map does not reuse the external transaction. RefreshView copies the map into the combo boxes
 * with _ModifiedByRefresh raised, so the change handlers ignore the events it causes. User edits
 * flow the other way: the handlers write into the map and raise ItemModified. Version lists come
 * from the partner's dialect info. Each transaction list is rebuilt from an EdiPersister when its
 * version differs from the one cached in _CurrenExtVersion or _CurrenLocalVersion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class TransactionMapControl : BaseControl
    {
        /// <summary>
        /// Its dialect type and custom repository path decide which versions and transactions are
        /// listed; FillTransactionCombo does nothing while it is null.
        /// </summary>
        private EdiPartner _Partner = null;
        /// <summary>
        /// True while RefreshView pushes map values into the combos; every change handler returns
        /// early while it is set, so these updates neither write back into the map nor raise
        /// ItemModified.
        /// </summary>
        private bool _ModifiedByRefresh = false;

        private IContainer components = null;
        private Label labelExtVersion;
        private Label labelExtTransactionId;
        private GroupBox groupBoxExt;
        private GroupBox groupBoxInt;
        private ComboBox comboBoxExtTransaction;
        private ComboBox comboBoxExtVersion;
        private ComboBox comboBoxLocalTransaction;
        private ComboBox comboBoxLocalVersion;
        private Label labelIntVersion;
        private Label labelIntTransactionId;
        private SplitContainer splitContainer1;

        /// <summary>
        /// Version whose transactions currently fill comboBoxExtTransaction, so RefreshView can
        /// skip the rebuild when it is unchanged; it starts empty, so the first refresh with a
        /// non-empty version fills the list.
        /// </summary>
        private string _CurrenExtVersion = "";
        /// <summary>
        /// Same cache as above, for the local version and comboBoxLocalTransaction.
        /// </summary>
        private string _CurrenLocalVersion = "";

        /// <summary>
        /// Null when the current instance is of another type.
        /// </summary>
        private TransactionMap TransactionMap
        {
            get
            {
                return CurrentInstance as TransactionMap;
            }
        }

        public EdiPartner Partner
        {
            get
            {
                return _Partner;
            }

            set
            {
                _Partner = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionMapControl"/> class.
        /// </summary>
        public TransactionMapControl()
        {
            InitializeComponent();

            // TextChanged is wired here, while the SelectedIndexChanged handlers are wired in
            // InitializeComponent; it also fires when the user types into these editable combos.
            comboBoxExtVersion.TextChanged += comboBoxExtVersion_TextChanged;
            comboBoxExtTransaction.TextChanged += comboBoxExtTransaction_TextChanged;
        }

        /// <summary>
        /// Occurs when the user changes the transaction mapping.
        /// </summary>
        public event EventHandler ItemModified;

        /// <summary>
        /// Raises the <see cref="ItemModified"/> event.
        /// </summary>
        private void RaiseItemModified()
        {
            if (ItemModified != null)
                ItemModified(this, null);
        }

        protected override void RefreshView()
        {
            // Set before any combo is touched, so every SelectedIndexChanged and TextChanged
            // raised while filling or selecting is ignored.
            _ModifiedByRefresh = true;
            base.RefreshView();

            // Clears and reloads both version lists on every refresh, before the map's version is
            // selected again.
            FillVersions();

            // Selecting by value succeeds only when the map's version string is one of the listed
            // versions.
            comboBoxExtVersion.SelectedItem = TransactionMap.ExtTxnVersion;

            // if still not found, insert value
            if (comboBoxExtVersion.SelectedItem == null)
                comboBoxExtVersion.Text = TransactionMap.ExtTxnVersion;

            // fill combos again if current version changed
            if (TransactionMap.ExtTxnVersion != _CurrenExtVersion)
            {
                // Passing false keeps the external list to default-repository transactions.
                FillTransactionCombo(comboBoxExtTransaction, TransactionMap.ExtTxnVersion, false);
                _CurrenExtVersion = TransactionMap.ExtTxnVersion;
            }

            // List only default dialect transactions as the External Transaction
            if (!string.IsNullOrEmpty(TransactionMap.ExtTxnId) && !string.IsNullOrEmpty(TransactionMap.ExtTxnDescription))
            {
                // Rebuilds the display string that the list holds for the stored id and
                // description, so that the matching entry is selected.
                comboBoxExtTransaction.SelectedItem = (new EdiItemInfo
                {
                    ID = TransactionMap.ExtTxnId,
                    RepositoryType = EdiRepositoryType.Default,
                    Description = TransactionMap.ExtTxnDescription
                }).DisplayName;
            }
            else
            {
                // Without a description, the id is shown as free text; this covers ids typed by
                // the user that are not in the list.
                comboBoxExtTransaction.Text = TransactionMap.ExtTxnId;
            }

            // Runs before the local fields are filled; when the map reuses the external
            // transaction, the local combos are disabled and keep whatever they showed.
            HandleEnablingOfLocalTxnOptions();

            if (!TransactionMap.UseExternalTransaction)
            {
                comboBoxLocalVersion.SelectedItem = TransactionMap.LocalTxnVersion;

                if (TransactionMap.LocalTxnVersion != _CurrenLocalVersion)
                {
                    // Passing true lets the local list show custom-repository transactions too,
                    // which is why the stored repository type is needed to rebuild the display
                    // name below.
                    FillTransactionCombo(comboBoxLocalTransaction, TransactionMap.LocalTxnVersion, true);
                    _CurrenLocalVersion = TransactionMap.LocalTxnVersion;
                }

                if (!string.IsNullOrEmpty(TransactionMap.LocalTxnId))
                {
                    comboBoxLocalTransaction.SelectedItem = (new EdiItemInfo
                    {
                        ID = TransactionMap.LocalTxnId,
                        RepositoryType = TransactionMap.LocalEdiRepositoryType,
                        Description = TransactionMap.LocalTxnDescription
                    }).DisplayName;
                }
                else
                {
                    // With no local id, -1 clears the selection.
                    comboBoxLocalTransaction.SelectedIndex = -1;
                }
            }

            _ModifiedByRefresh = false;
        }

        private void HandleEnablingOfLocalTxnOptions()
        {
            // Both local combos share one enabled state, the inverse of UseExternalTransaction.
            comboBoxLocalTransaction.Enabled = comboBoxLocalVersion.Enabled = !TransactionMap.UseExternalTransaction;
        }

        /// <summary>
        /// Items are replaced on each call, so every refresh lists each version once.
        /// Partner must be set before the first refresh or this throws.
        /// </summary>
        private void FillVersions()
        {
            // The dialect is looked up by the name of the partner's dialect type, and the same
            // array fills both version combos.
            var versions = EdiPersister.GetDialectInfo(Partner.EdiDialectType.ToString()).Versions.ToArray();

            comboBoxLocalVersion.Items.Clear();
            comboBoxExtVersion.Items.Clear();
            comboBoxLocalVersion.Items.AddRange(versions);
            comboBoxExtVersion.Items.AddRange(versions);
        }

        /// <summary>
        /// Rebuilds the combo with display names of the messages for the partner's dialect at the
        /// given version; default-repository entries are always added, and other entries only when
        /// includeCustom is true.
        /// </summary>
        private void FillTransactionCombo(ComboBox combo, string version, bool includeCustom)
        {
            if (Partner == null)
                return;

            try
            {
                var type = Partner.EdiDialectType;

                var persister = new EdiPersister(type.ToString(), version, Partner.CustomRepositoryPath, true);

                // If constructing the persister throws a CPException, the old items stay; if
                // enumeration throws, the list is left partly filled.
                combo.Items.Clear();

                foreach (var item in persister.GetMessageInfos(false))
                {
                    if (item.RepositoryType == EdiRepositoryType.Default)
                        combo.Items.Add(item.DisplayName);

                    else if (includeCustom)
                        combo.Items.Add(item.DisplayName);
                }

                // Turning Sorted on after the adds sorts the items already in the list.
                combo.Sorted = true;
            }
            catch (CPException ex)
            {
                // The error is shown and swallowed, so callers carry on with whatever items the
                // combo holds.
                InfoBox.ShowError(ex, ex.Message);
            }
        }

        #region Church of Events - Action Potion
        /// <summary>
        /// Picking an external version refills the external list and clears the stored id and
        /// description, because they belonged to the old version's list.
        /// </summary>
        private void comboBoxExtVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // A cleared selection stores a null version.
            TransactionMap.ExtTxnVersion = comboBoxExtVersion.SelectedItem?.ToString();
            FillTransactionCombo(comboBoxExtTransaction, TransactionMap.ExtTxnVersion, false);
            _CurrenExtVersion = TransactionMap.ExtTxnVersion;

            TransactionMap.ExtTxnId = "";
            TransactionMap.ExtTxnDescription = "";

            RaiseItemModified();
        }


        private void comboBoxExtTransaction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            var name = string.Empty;
            var tag = string.Empty;
            EdiRepositoryType repositoryType = EdiRepositoryType.Default;

            // Splits the display name back into its id (name) and description (tag).
            EdiItemInfo.GetNameAndRepository(
                comboBoxExtTransaction.SelectedItem.ToString(),
                out name,
                out tag,
                out repositoryType);

            TransactionMap.ExtTxnDescription = tag;
            TransactionMap.ExtTxnId = name;

            RaiseItemModified();
        }

        /// <summary>
        /// Fires for typed text as well as selection, so ExtTxnId can hold free text that is not in
        /// the list; free text clears ExtTxnDescription, a listed item sets id and description.
        /// </summary>
        private void comboBoxExtTransaction_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Items hold whole display strings, so typed text counts as a listed item only when it
            // equals a full display name.
            var text = comboBoxExtTransaction.Text;
            if (comboBoxExtTransaction.Items.Contains(text))
            {
                EdiItemInfo.GetNameAndRepository(text, out var name, out var tag, out _);

                TransactionMap.ExtTxnDescription = tag;
                TransactionMap.ExtTxnId = name;
            }
            else
            {
                TransactionMap.ExtTxnId = text;
                TransactionMap.ExtTxnDescription = "";
            }

            RaiseItemModified();
        }

        private void comboBoxExtVersion_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Typed text is stored as the version even when it is not listed, and the list is
            // rebuilt for it; unlike the selection path, the id and description are kept.
            TransactionMap.ExtTxnVersion = comboBoxExtVersion.Text;
            FillTransactionCombo(comboBoxExtTransaction, TransactionMap.ExtTxnVersion, false);
            _CurrenExtVersion = TransactionMap.ExtTxnVersion;

            RaiseItemModified();
        }

        private void comboBoxIntVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            // The local transaction list is refilled with custom entries here, as RefreshView
            // does for the same combo.
            TransactionMap.LocalTxnVersion = comboBoxLocalVersion.SelectedItem.ToString();
            FillTransactionCombo(comboBoxLocalTransaction, TransactionMap.LocalTxnVersion, true);
            _CurrenLocalVersion = TransactionMap.LocalTxnVersion;

            // The local id and description are cleared, as on the external side, so the map never
            // pairs the new version with the old id.
            TransactionMap.LocalTxnId = "";
            TransactionMap.LocalTxnDescription = "";

            RaiseItemModified();
        }

        private void comboBoxIntTransaction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            var name = string.Empty;
            var tag = string.Empty;
            EdiRepositoryType repositoryType = EdiRepositoryType.Default;

            EdiItemInfo.GetNameAndRepository(
                comboBoxLocalTransaction.SelectedItem.ToString(),
                out name,
                out tag,
                out repositoryType);

            // The repository type is stored as well, because RefreshView needs it to rebuild the
            // display name of a custom entry.
            TransactionMap.LocalTxnId = name;
            TransactionMap.LocalTxnDescription = tag;
            TransactionMap.LocalEdiRepositoryType = repositoryType;

            RaiseItemModified();
        }
        #endregion

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Localized resources replace the designer's default texts after the base class has
            // localized its own strings.
            labelExtVersion.Text = Localizable.Controls.TransactionMapControl_labelExtVersion_Text;
            labelExtTransactionId.Text = Localizable.Controls.TransactionMapControl_labelExtTransactionId_Text;
            groupBoxExt.Text = Localizable.Controls.TransactionMapControl_groupBoxExt_Text;
            groupBoxInt.Text = Localizable.Controls.TransactionMapControl_groupBoxInt_Text;
            labelIntVersion.Text = Localizable.Controls.TransactionMapControl_labelIntVersion_Text;
            labelIntTransactionId.Text = Localizable.Controls.TransactionMapControl_labelIntTransactionId_Text;
        }

        protected override void Dispose(bool disposing)
        {
            // Control disposal in the base class releases the child controls.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the external pane on the left and the local pane on the right, each at least
        /// 405 pixels wide. The local combos are DropDownList, so only listed values can be picked
        /// there, while the external combos accept typed text.
        /// </summary>
        private void InitializeComponent()
        {
            labelExtVersion = new Label();
            labelExtTransactionId = new Label();
            groupBoxExt = new GroupBox();
            comboBoxExtTransaction = new ComboBox();
            comboBoxExtVersion = new ComboBox();
            groupBoxInt = new GroupBox();
            comboBoxLocalTransaction = new ComboBox();
            comboBoxLocalVersion = new ComboBox();
            labelIntVersion = new Label();
            labelIntTransactionId = new Label();
            splitContainer1 = new SplitContainer();
            groupBoxExt.SuspendLayout();
            groupBoxInt.SuspendLayout();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // labelExtVersion
            // 
            labelExtVersion.AutoEllipsis = true;
            labelExtVersion.BackColor = SystemColors.Window;
            labelExtVersion.Location = new Point(13, 42);
            labelExtVersion.Name = "labelExtVersion";
            labelExtVersion.Size = new Size(146, 17);
            labelExtVersion.TabIndex = 0;
            labelExtVersion.Text = "Version:";
            // 
            // labelExtTransactionId
            // 
            labelExtTransactionId.AutoEllipsis = true;
            labelExtTransactionId.BackColor = SystemColors.Window;
            labelExtTransactionId.Location = new Point(13, 73);
            labelExtTransactionId.Name = "labelExtTransactionId";
            labelExtTransactionId.Size = new Size(146, 17);
            labelExtTransactionId.TabIndex = 1;
            labelExtTransactionId.Text = "Transaction Id:";
            // 
            // groupBoxExt
            // 
            groupBoxExt.BackColor = SystemColors.Window;
            groupBoxExt.Controls.Add(comboBoxExtTransaction);
            groupBoxExt.Controls.Add(comboBoxExtVersion);
            groupBoxExt.Controls.Add(labelExtVersion);
            groupBoxExt.Controls.Add(labelExtTransactionId);
            groupBoxExt.Dock = DockStyle.Fill;
            groupBoxExt.Location = new Point(0, 0);
            groupBoxExt.Name = "groupBoxExt";
            groupBoxExt.Size = new Size(408, 464);
            groupBoxExt.TabIndex = 2;
            groupBoxExt.TabStop = false;
            groupBoxExt.Text = "External Transaction Details";
            // 
            // comboBoxExtTransaction
            // 
            comboBoxExtTransaction.BackColor = SystemColors.Window;
            comboBoxExtTransaction.FormattingEnabled = true;
            comboBoxExtTransaction.Location = new Point(165, 71);
            comboBoxExtTransaction.Name = "comboBoxExtTransaction";
            comboBoxExtTransaction.Size = new Size(226, 21);
            comboBoxExtTransaction.TabIndex = 4;
            comboBoxExtTransaction.SelectedIndexChanged += comboBoxExtTransaction_SelectedIndexChanged;
            // 
            // comboBoxExtVersion
            // 
            comboBoxExtVersion.BackColor = SystemColors.Window;
            comboBoxExtVersion.FormattingEnabled = true;
            comboBoxExtVersion.Location = new Point(165, 40);
            comboBoxExtVersion.Name = "comboBoxExtVersion";
            comboBoxExtVersion.Size = new Size(138, 21);
            comboBoxExtVersion.TabIndex = 3;
            comboBoxExtVersion.SelectedIndexChanged += comboBoxExtVersion_SelectedIndexChanged;
            // 
            // groupBoxInt
            // 
            groupBoxInt.BackColor = SystemColors.Window;
            groupBoxInt.Controls.Add(comboBoxLocalTransaction);
            groupBoxInt.Controls.Add(comboBoxLocalVersion);
            groupBoxInt.Controls.Add(labelIntVersion);
            groupBoxInt.Controls.Add(labelIntTransactionId);
            groupBoxInt.Dock = DockStyle.Fill;
            groupBoxInt.Location = new Point(0, 0);
            groupBoxInt.Name = "groupBoxInt";
            groupBoxInt.Size = new Size(417, 464);
            groupBoxInt.TabIndex = 3;
            groupBoxInt.TabStop = false;
            groupBoxInt.Text = "Mapped Local Transaction Details";
            // 
            // comboBoxLocalTransaction
            // 
            comboBoxLocalTransaction.BackColor = SystemColors.Window;
            comboBoxLocalTransaction.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxLocalTransaction.FormattingEnabled = true;
            comboBoxLocalTransaction.Location = new Point(172, 71);
            comboBoxLocalTransaction.Name = "comboBoxLocalTransaction";
            comboBoxLocalTransaction.Size = new Size(226, 21);
            comboBoxLocalTransaction.TabIndex = 8;
            comboBoxLocalTransaction.SelectedIndexChanged += comboBoxIntTransaction_SelectedIndexChanged;
            // 
            // comboBoxLocalVersion
            // 
            comboBoxLocalVersion.BackColor = SystemColors.Window;
            comboBoxLocalVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxLocalVersion.FormattingEnabled = true;
            comboBoxLocalVersion.Location = new Point(172, 40);
            comboBoxLocalVersion.Name = "comboBoxLocalVersion";
            comboBoxLocalVersion.Size = new Size(138, 21);
            comboBoxLocalVersion.TabIndex = 7;
            comboBoxLocalVersion.SelectedIndexChanged += comboBoxIntVersion_SelectedIndexChanged;
            // 
            // labelIntVersion
            // 
            labelIntVersion.AutoEllipsis = true;
            labelIntVersion.BackColor = SystemColors.Window;
            labelIntVersion.Location = new Point(17, 42);
            labelIntVersion.Name = "labelIntVersion";
            labelIntVersion.Size = new Size(148, 17);
            labelIntVersion.TabIndex = 5;
            labelIntVersion.Text = "Version:";
            // 
            // labelIntTransactionId
            // 
            labelIntTransactionId.AutoEllipsis = true;
            labelIntTransactionId.BackColor = SystemColors.Window;
            labelIntTransactionId.Location = new Point(17, 73);
            labelIntTransactionId.Name = "labelIntTransactionId";
            labelIntTransactionId.Size = new Size(148, 17);
            labelIntTransactionId.TabIndex = 6;
            labelIntTransactionId.Text = "Transaction Id:";
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = SystemColors.Window;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.BackColor = SystemColors.Window;
            splitContainer1.Panel1.Controls.Add(groupBoxExt);
            splitContainer1.Panel1MinSize = 405;
            splitContainer1.Panel2.BackColor = SystemColors.Window;
            splitContainer1.Panel2.Controls.Add(groupBoxInt);
            splitContainer1.Panel2MinSize = 405;
            splitContainer1.Size = new Size(829, 464);
            splitContainer1.SplitterDistance = 408;
            splitContainer1.TabIndex = 4;
            // 
            // TransactionMapControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Margin = new Padding(4, 4, 4, 4);
            Name = "TransactionMapControl";
            Size = new Size(829, 464);
            groupBoxExt.ResumeLayout(false);
            groupBoxInt.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
