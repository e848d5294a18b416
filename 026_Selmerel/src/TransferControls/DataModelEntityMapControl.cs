/*
 * Edits one entity map of the base class's Map through a WinForms panel. SetEntityName looks the
 * name up in Map.EntityMaps, and RefreshControls then shows either a blank notice or the entity's
 * source entity, run-flow flag and flow path. User edits flow the other way: each control handler
 * writes its value into Entity and raises OnChanged. The _Refresh flag stays true while
 * RefreshControls sets the controls, so the handlers skip those programmatic changes instead of
 * writing them back. Init clears the entity and fills the source combo box.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.NavigationBar;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class DataModelEntityMapControl : MappingControlBase
    {
        /// <summary>
        /// Raised after a user edit has been written into Entity; SetEntityName and RefreshControls
        /// do not raise it.
        /// </summary>
        public event Action OnChanged;

        /// <summary>
        /// Write-only: assigning a name loads the matching entity map or the blank notice and
        /// refreshes the controls at once.
        /// </summary>
        public string EntityName { set => SetEntityName(value); }
        private DataModelEntityMap _Entity;
        /// <summary>
        /// Setting this directly does not refresh the controls; SetEntityName both assigns and
        /// refreshes.
        /// </summary>
        public DataModelEntityMap Entity { get => _Entity; set => _Entity = value; }

        private IContainer components;
        protected SelmerelNavigationBarPanel navigationBarPanel1;
        private Panel panelFieldMapControl;
        private Panel panelMain;
        private Label label1;
        private EntityMapSourceTree entityMapSourceTree1;
        private Label labelSourceModel;
        private FilePathTextBoxAndButtonControl filePathUserCreateFlowPath;
        private CheckBox checkBoxRunUserCreatedFlow;
        private Label label2;
        private ComboBox comboBoxBaseEntity;
        private Panel panelBlank;
        private Label labelBlank;

        public DataModelEntityMapControl()
        {
            InitializeComponent();

            comboBoxBaseEntity.SelectedIndexChanged += ComboBoxBaseEntity_SelectedIndexChanged;
            checkBoxRunUserCreatedFlow.CheckedChanged += CheckBoxRunUserCreatedFlow_CheckedChanged;
            filePathUserCreateFlowPath.FilePathChanged += FilePathUserCreateFlowPath_FilePathChanged;
        }

        private void RaiseChanged()
        {
            OnChanged?.Invoke();
        }

        private void FilePathUserCreateFlowPath_FilePathChanged(object sender, EventArgs e)
        {
            // Skips the value RefreshControls pushes in from Entity, which would otherwise be
            // written straight back and raise OnChanged.
            if (_Refresh) return;
            Entity.UserCreateFlowPath = filePathUserCreateFlowPath.FilePath;
            RaiseChanged();
        }

        private void CheckBoxRunUserCreatedFlow_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;

            Entity.RunUserCreatedFlow = checkBoxRunUserCreatedFlow.Checked;
            // The path box is enabled only while the flag is set, so it follows the checkbox
            // immediately.
            RefreshUserCreateFlowPath();
            RaiseChanged();
        }

        private void ComboBoxBaseEntity_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_Refresh) return;
            var entity = comboBoxBaseEntity.Text;
            // Only text matching some table info's ActionName is stored; any other text stores
            // null, which RefreshControls later shows by selecting the first item.
            if (GetTableInfos().Any(o => o.ActionName == entity))
            {
                Entity.SourceEntity = entity;
            }
            else
            {
                Entity.SourceEntity = null;
            }

            // The tree is built from Entity, so it must be rebuilt after SourceEntity is updated.
            RefreshSourceTree();
            RaiseChanged();
        }

        protected override void Init()
        {
            // Clears any previous entity and the notice text before the combo box is filled.
            BlankEntity();
            RefreshSource();
        }


        public void RefreshSource()
        {
            BuildSourceEntityComboBox(comboBoxBaseEntity);
        }

        public void SetEntityName(string name)
        {
            if (name != null)
            {
                // Example: a name found in Map.EntityMaps is edited through that map object; a
                // name that is missing, say Orders, leaves Entity null and shows Orders followed
                // by the IsNotIncluded text.
                if (Map.EntityMaps.Contains(name))
                {
                    Entity = Map.EntityMaps[name];
                }
                else
                {
                    BlankEntity(name);
                }

            }
            else
            {
                BlankEntity();
            }

            RefreshControls();
        }

        private void BlankEntity(string name = null)
        {
            Entity = null;
            if (name != null)
            {
                labelBlank.Text = name + Strings.IsNotIncluded;
            }
            else
            {
                labelBlank.Text = "";
            }
        }

        protected override void RefreshControls()
        {
            // Held until the end so the SelectedIndex, Text, Checked and FilePath assignments
            // below do not write back through their handlers.
            _Refresh = true;
            if (Entity == null)
            {
                navigationBarPanel1.Text = Strings.EntityMapSettings;

                panelBlank.Visible = true;
                panelMain.Visible = false;
            }
            else
            {
                // Replaces the generic title set by LocalizeStrings with one that names the
                // entity.
                navigationBarPanel1.Text = $"{String.Format(Strings.EntityMapSettingsForP0, Entity.Name)}";

                panelBlank.Visible = false;
                panelMain.Visible = true;


                // A null source selects index 0, which throws if the combo box is empty; the
                // handler does not run here because _Refresh is set, so the source tree is
                // rebuilt directly for a null source.
                if (Entity.SourceEntity == null)
                {
                    comboBoxBaseEntity.SelectedIndex = 0;
                    RefreshSourceTree();
                }
                else
                {
                    comboBoxBaseEntity.Text = Entity.SourceEntity;
                    RefreshSourceTree();
                }

                checkBoxRunUserCreatedFlow.Checked = Entity.RunUserCreatedFlow;
                filePathUserCreateFlowPath.FilePath = Entity.UserCreateFlowPath;

                RefreshUserCreateFlowPath();
            }
            _Refresh = false;
        }

        private void RefreshUserCreateFlowPath()
        {
            // Follows the stored flag rather than the checkbox, so it matches whichever side was
            // just written.
            filePathUserCreateFlowPath.Enabled = Entity.RunUserCreatedFlow;
        }

        private void RefreshSourceTree()
        {
            // Map is passed again on every rebuild, so the tree uses the map this control
            // currently holds.
            entityMapSourceTree1.Map = Map;
            entityMapSourceTree1.BuildSourceTree(Entity);
        }

        protected override void LocalizeStrings()
        {
            // The navigation title set below is generic; RefreshControls replaces it once an
            // entity is loaded.
            base.LocalizeStrings();

            label2.Text = Selmerel.Localization.Localizable.Controls.labelBaseSourceEntity;
            checkBoxRunUserCreatedFlow.Text = Selmerel.Localization.Localizable.Controls.CheckboxRunUserCreatedFlow;
            labelSourceModel.Text = Selmerel.Localization.Localizable.Controls.labelUserCreatedFlowPath;
            label1.Text = Selmerel.Localization.Localizable.Controls.labelSelectTheSourceEntityAndRelatedEntitiesForMapping;
            navigationBarPanel1.Text = Selmerel.Localization.Localizable.Controls.EntityMapSettings;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// panelBlank docks to the top and panelMain fills the rest of panelFieldMapControl, and
        /// RefreshControls shows only one of them. The combo box is a drop-down list, so the user
        /// can pick only items filled in by RefreshSource.
        /// </summary>
        private void InitializeComponent()
        {
            this.navigationBarPanel1 = new SelmerelNavigationBarPanel();
            this.panelFieldMapControl = new Panel();
            this.panelMain = new Panel();
            this.label1 = new Label();
            this.entityMapSourceTree1 = new EntityMapSourceTree();
            this.labelSourceModel = new Label();
            this.filePathUserCreateFlowPath = new FilePathTextBoxAndButtonControl();
            this.checkBoxRunUserCreatedFlow = new CheckBox();
            this.label2 = new Label();
            this.comboBoxBaseEntity = new ComboBox();
            this.panelBlank = new Panel();
            this.labelBlank = new Label();
            ((ISupportInitialize)(this.navigationBarPanel1)).BeginInit();
            this.navigationBarPanel1.SuspendLayout();
            this.panelFieldMapControl.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panelBlank.SuspendLayout();
            this.SuspendLayout();
            // 
            // navigationBarPanel1
            // 
            this.navigationBarPanel1.BackColor = SystemColors.Window;
            this.navigationBarPanel1.Controls.Add(this.panelFieldMapControl);
            this.navigationBarPanel1.Dock = DockStyle.Fill;
            this.navigationBarPanel1.Location = new Point(0, 0);
            this.navigationBarPanel1.Margin = new Padding(4, 4, 4, 4);
            this.navigationBarPanel1.Name = "navigationBarPanel1";
            this.navigationBarPanel1.Padding = new Padding(5, 5, 5, 5);
            this.navigationBarPanel1.Size = new Size(454, 490);
            this.navigationBarPanel1.Style = (NavigationBarPanelStyle)2;
            this.navigationBarPanel1.TabIndex = 31;
            this.navigationBarPanel1.Text = "Entity Map Settings";
            this.navigationBarPanel1.Renderer = (INavigationBarRenderer)new ColorSchemeFactory().GetColorMode();
            // 
            // panelFieldMapControl
            // 
            this.panelFieldMapControl.BackColor = SystemColors.Window;
            this.panelFieldMapControl.Controls.Add(this.panelMain);
            this.panelFieldMapControl.Controls.Add(this.panelBlank);
            this.panelFieldMapControl.Dock = DockStyle.Fill;
            this.panelFieldMapControl.Location = new Point(5, 27);
            this.panelFieldMapControl.Margin = new Padding(4, 4, 4, 4);
            this.panelFieldMapControl.Name = "panelFieldMapControl";
            this.panelFieldMapControl.Size = new Size(444, 458);
            this.panelFieldMapControl.TabIndex = 7;
            // 
            // panelMain
            // 
            this.panelMain.BackColor = SystemColors.Window;
            this.panelMain.Controls.Add(this.label1);
            this.panelMain.Controls.Add(this.entityMapSourceTree1);
            this.panelMain.Controls.Add(this.labelSourceModel);
            this.panelMain.Controls.Add(this.filePathUserCreateFlowPath);
            this.panelMain.Controls.Add(this.checkBoxRunUserCreatedFlow);
            this.panelMain.Controls.Add(this.label2);
            this.panelMain.Controls.Add(this.comboBoxBaseEntity);
            this.panelMain.Dock = DockStyle.Fill;
            this.panelMain.Location = new Point(0, 39);
            this.panelMain.Margin = new Padding(4, 4, 4, 4);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new Size(444, 419);
            this.panelMain.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.Window;
            this.label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = SystemColors.GrayText;
            this.label1.Location = new Point(4, 130);
            this.label1.Margin = new Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(374, 17);
            this.label1.TabIndex = 16;
            this.label1.Text = "(Select the Source Entity and related Entities for mapping)";
            // 
            // entityMapSourceTree1
            // 
            this.entityMapSourceTree1.AllowSkinning = true;
            this.entityMapSourceTree1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.entityMapSourceTree1.ApplyControlFormatting = false;
            this.entityMapSourceTree1.BackColor = SystemColors.Window;
            this.entityMapSourceTree1.Location = new Point(8, 209);
            this.entityMapSourceTree1.Map = null;
            this.entityMapSourceTree1.Margin = new Padding(5, 5, 5, 5);
            this.entityMapSourceTree1.Name = "entityMapSourceTree1";
            this.entityMapSourceTree1.Size = new Size(432, 207);
            this.entityMapSourceTree1.TabIndex = 15;
            // 
            // labelSourceModel
            // 
            this.labelSourceModel.AutoSize = true;
            this.labelSourceModel.BackColor = SystemColors.Window;
            this.labelSourceModel.Location = new Point(4, 32);
            this.labelSourceModel.Margin = new Padding(4, 0, 4, 0);
            this.labelSourceModel.Name = "labelSourceModel";
            this.labelSourceModel.Size = new Size(161, 17);
            this.labelSourceModel.TabIndex = 13;
            this.labelSourceModel.Text = "User Created Flow Path:";
            // 
            // filePathUserCreateFlowPath
            // 
            this.filePathUserCreateFlowPath.AllowFileEdit = true;
            this.filePathUserCreateFlowPath.AllowSkinning = true;
            this.filePathUserCreateFlowPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.filePathUserCreateFlowPath.ApplyControlFormatting = false;
            this.filePathUserCreateFlowPath.BackColor = SystemColors.Window;
            this.filePathUserCreateFlowPath.FileTypes = FileTypes.Df;
            this.filePathUserCreateFlowPath.FileUsage = FileUsage.Read;
            this.filePathUserCreateFlowPath.IsDirectory = false;
            this.filePathUserCreateFlowPath.Location = new Point(8, 52);
            this.filePathUserCreateFlowPath.Margin = new Padding(5, 5, 5, 5);
            this.filePathUserCreateFlowPath.Name = "filePathUserCreateFlowPath";
            this.filePathUserCreateFlowPath.Size = new Size(432, 52);
            this.filePathUserCreateFlowPath.TabIndex = 14;
            // 
            // checkBoxRunUserCreatedFlow
            // 
            this.checkBoxRunUserCreatedFlow.AutoSize = true;
            this.checkBoxRunUserCreatedFlow.BackColor = SystemColors.Window;
            this.checkBoxRunUserCreatedFlow.Location = new Point(8, 7);
            this.checkBoxRunUserCreatedFlow.Margin = new Padding(4, 4, 4, 4);
            this.checkBoxRunUserCreatedFlow.Name = "checkBoxRunUserCreatedFlow";
            this.checkBoxRunUserCreatedFlow.Size = new Size(176, 21);
            this.checkBoxRunUserCreatedFlow.TabIndex = 12;
            this.checkBoxRunUserCreatedFlow.Text = "Run User Created Flow";
            this.checkBoxRunUserCreatedFlow.UseVisualStyleBackColor = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = SystemColors.Window;
            this.label2.Location = new Point(4, 156);
            this.label2.Margin = new Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(132, 17);
            this.label2.TabIndex = 10;
            this.label2.Text = "Base Source Entity:";
            // 
            // comboBoxBaseEntity
            // 
            this.comboBoxBaseEntity.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxBaseEntity.BackColor = SystemColors.Window;
            this.comboBoxBaseEntity.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxBaseEntity.FormattingEnabled = true;
            this.comboBoxBaseEntity.Location = new Point(8, 176);
            this.comboBoxBaseEntity.Margin = new Padding(4, 4, 4, 4);
            this.comboBoxBaseEntity.Name = "comboBoxBaseEntity";
            this.comboBoxBaseEntity.Size = new Size(431, 24);
            this.comboBoxBaseEntity.TabIndex = 11;
            // 
            // panelBlank
            // 
            this.panelBlank.BackColor = SystemColors.Window;
            this.panelBlank.Controls.Add(this.labelBlank);
            this.panelBlank.Dock = DockStyle.Top;
            this.panelBlank.Location = new Point(0, 0);
            this.panelBlank.Margin = new Padding(4, 4, 4, 4);
            this.panelBlank.Name = "panelBlank";
            this.panelBlank.Size = new Size(444, 39);
            this.panelBlank.TabIndex = 14;
            // 
            // labelBlank
            // 
            this.labelBlank.AutoSize = true;
            this.labelBlank.BackColor = SystemColors.Window;
            this.labelBlank.Location = new Point(4, 0);
            this.labelBlank.Margin = new Padding(4, 0, 4, 0);
            this.labelBlank.Name = "labelBlank";
            this.labelBlank.Size = new Size(46, 17);
            this.labelBlank.TabIndex = 0;
            this.labelBlank.Text = "label1";
            // 
            // DataModelEntityMapControl
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.navigationBarPanel1);
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "DataModelEntityMapControl";
            this.Size = new Size(454, 490);
            ((ISupportInitialize)(this.navigationBarPanel1)).EndInit();
            this.navigationBarPanel1.ResumeLayout(false);
            this.panelFieldMapControl.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            this.panelBlank.ResumeLayout(false);
            this.panelBlank.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
