/*
 * Edits a DynamicMapProperties object, taken from CurrentInstance, through a map-type combo box
 * and two expression boxes that expect boolean expressions. RefreshView copies the model's values
 * into the controls. The change handlers copy user edits back into the model. The
 * _ModifiedByRefresh flag keeps those two directions apart. The expression boxes are enabled only
 * when the map type is Conditional.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.DataContracts;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Versioning;

namespace Selmerel.TransferControls
{
    public class DynamicMapPropertiesControl : BaseControl
    {
        /// <summary>
        /// True only while RefreshView is loading the model into the controls. Each change handler
        /// returns at once while it is set, so loading values never writes them back into the
        /// model.
        /// </summary>
        private bool _ModifiedByRefresh;
        /// <summary>
        /// Null when CurrentInstance is some other type. The handlers and RefreshView use it
        /// without a null check, so they expect a DynamicMapProperties.
        /// </summary>
        private DynamicMapProperties DynamicMapProperties => CurrentInstance as DynamicMapProperties;

        public DynamicMapPropertiesControl()
        {
            InitializeComponent();

            this.enumComboBoxDynamicMapType.SelectedIndexChanged += EnumComboBoxDynamicMapType_SelectedIndexChanged;

            this.expressionBoxConditionExpression.ExpressionChanged += ExpressionBoxConditionExpression_ExpressionChanged;

            this.expressionBoxTargetFieldNameExpression.ExpressionChanged += ExpressionBoxTargetFieldNameExpression_ExpressionChanged;
        }

        /// <summary>
        /// Writes the second expression box's text to EndConditionExpression, not to any field-name
        /// property.
        /// </summary>
        void ExpressionBoxTargetFieldNameExpression_ExpressionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            DynamicMapProperties.EndConditionExpression = expressionBoxTargetFieldNameExpression.Text;
        }

        void ExpressionBoxConditionExpression_ExpressionChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            DynamicMapProperties.StartConditionExpression = expressionBoxConditionExpression.Text;
        }

        void EnumComboBoxDynamicMapType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The combo box returns its value as an object, so it is cast back to DynamicMapType.
            // The enabled state is then worked out again so the boxes follow the new type at once.
            DynamicMapProperties.DynamicMapType = (DynamicMapType)enumComboBoxDynamicMapType.CurrentEnumValue;

            EnableDisbaleControls();
        }

        void EnableDisbaleControls()
        {
            // Both boxes share one flag. Choosing Conditional enables both, and any other type
            // disables both, without clearing the expressions already stored.
            expressionBoxConditionExpression.Enabled = expressionBoxTargetFieldNameExpression.Enabled = DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // Set before any control value is assigned, because those assignments can raise the
            // change events handled above.
            _ModifiedByRefresh = true;

            // EnumType is assigned before CurrentEnumValue so the list holds the enum's members
            // before one is selected.
            enumComboBoxDynamicMapType.EnumType = typeof(DynamicMapType);
            enumComboBoxDynamicMapType.CurrentEnumValue = DynamicMapProperties.DynamicMapType;

            expressionBoxConditionExpression.Text = DynamicMapProperties.StartConditionExpression;
            expressionBoxConditionExpression.ReturnType = typeof(bool);
            // Each box gets its own design-time interpreter, and both are given bool as the return
            // type.
            expressionBoxConditionExpression.Interpreter = DynamicLayoutProcessorImp.CreateDesignTimeInterpreter();

            expressionBoxTargetFieldNameExpression.Text = DynamicMapProperties.EndConditionExpression;
            expressionBoxTargetFieldNameExpression.ReturnType = typeof(bool);
            expressionBoxTargetFieldNameExpression.Interpreter = DynamicLayoutProcessorImp.CreateDesignTimeInterpreter();

            EnableDisbaleControls();

            // Cleared only after EnableDisbaleControls, so only later user edits reach the model.
            _ModifiedByRefresh = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Instance Variables

        private System.ComponentModel.IContainer components;

        #endregion Instance Variables

        #region Designer Methods

        private Selmerel.WindowsControls.ExpressionBox expressionBoxConditionExpression;
        private Selmerel.WindowsControls.ExpressionBox expressionBoxTargetFieldNameExpression;
        private System.Windows.Forms.Label labelConditionExpression;
        private System.Windows.Forms.Label labelTargetfieldNameExpression;
        private EnumComboBox enumComboBoxDynamicMapType;
        private Label labelDynamicMapType;
        private System.Windows.Forms.GroupBox groupBox;

        private void InitializeComponent()
        {
            this.expressionBoxConditionExpression = new Selmerel.WindowsControls.ExpressionBox();
            this.expressionBoxTargetFieldNameExpression = new Selmerel.WindowsControls.ExpressionBox();
            this.labelConditionExpression = new System.Windows.Forms.Label();
            this.labelTargetfieldNameExpression = new System.Windows.Forms.Label();
            this.enumComboBoxDynamicMapType = new Selmerel.WindowsControls.EnumComboBox();
            this.labelDynamicMapType = new System.Windows.Forms.Label();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // expressionBoxConditionExpression
            // 
            this.expressionBoxConditionExpression.AllowEmptyExpression = false;
            this.expressionBoxConditionExpression.AllowSkinning = true;
            this.expressionBoxConditionExpression.ApplyControlFormatting = false;
            this.expressionBoxConditionExpression.AutoScroll = true;
            this.expressionBoxConditionExpression.IncludeAggregateFunctions = false;
            this.expressionBoxConditionExpression.IsBoolean = false;
            this.expressionBoxConditionExpression.IsInterpolated = false;
            this.expressionBoxConditionExpression.Location = new System.Drawing.Point(111, 48);
            this.expressionBoxConditionExpression.MultiLine = true;
            this.expressionBoxConditionExpression.Name = "expressionBoxConditionExpression";
            this.expressionBoxConditionExpression.ReturnType = null;
            this.expressionBoxConditionExpression.ShowChildNodes = true;
            this.expressionBoxConditionExpression.Size = new System.Drawing.Size(459, 103);
            this.expressionBoxConditionExpression.TabIndex = 1;
            // 
            // expressionBoxTargetFieldNameExpression
            // 
            this.expressionBoxTargetFieldNameExpression.AllowEmptyExpression = false;
            this.expressionBoxTargetFieldNameExpression.AllowSkinning = true;
            this.expressionBoxTargetFieldNameExpression.ApplyControlFormatting = false;
            this.expressionBoxTargetFieldNameExpression.AutoScroll = true;
            this.expressionBoxTargetFieldNameExpression.IncludeAggregateFunctions = false;
            this.expressionBoxTargetFieldNameExpression.IsBoolean = false;
            this.expressionBoxTargetFieldNameExpression.IsInterpolated = false;
            this.expressionBoxTargetFieldNameExpression.Location = new System.Drawing.Point(111, 164);
            this.expressionBoxTargetFieldNameExpression.MultiLine = true;
            this.expressionBoxTargetFieldNameExpression.Name = "expressionBoxTargetFieldNameExpression";
            this.expressionBoxTargetFieldNameExpression.ReturnType = null;
            this.expressionBoxTargetFieldNameExpression.ShowChildNodes = true;
            this.expressionBoxTargetFieldNameExpression.Size = new System.Drawing.Size(459, 107);
            this.expressionBoxTargetFieldNameExpression.TabIndex = 2;
            // 
            // labelConditionExpression
            // 
            this.labelConditionExpression.AutoSize = true;
            this.labelConditionExpression.Location = new System.Drawing.Point(6, 48);
            this.labelConditionExpression.Name = "labelConditionExpression";
            this.labelConditionExpression.Size = new System.Drawing.Size(79, 13);
            this.labelConditionExpression.TabIndex = 4;
            this.labelConditionExpression.Text = "Start Condition:";
            // 
            // labelTargetfieldNameExpression
            // 
            this.labelTargetfieldNameExpression.AutoSize = true;
            this.labelTargetfieldNameExpression.Location = new System.Drawing.Point(6, 167);
            this.labelTargetfieldNameExpression.Name = "labelTargetfieldNameExpression";
            this.labelTargetfieldNameExpression.Size = new System.Drawing.Size(76, 13);
            this.labelTargetfieldNameExpression.TabIndex = 5;
            this.labelTargetfieldNameExpression.Text = "End Condition:";
            // 
            // enumComboBoxDynamicMapType
            // 
            this.enumComboBoxDynamicMapType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.enumComboBoxDynamicMapType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.enumComboBoxDynamicMapType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.enumComboBoxDynamicMapType.FormattingEnabled = true;
            this.enumComboBoxDynamicMapType.Location = new System.Drawing.Point(111, 13);
            this.enumComboBoxDynamicMapType.Name = "enumComboBoxDynamicMapType";
            this.enumComboBoxDynamicMapType.Size = new System.Drawing.Size(121, 21);
            this.enumComboBoxDynamicMapType.TabIndex = 6;
            // 
            // labelDynamicMapType
            // 
            this.labelDynamicMapType.AutoSize = true;
            this.labelDynamicMapType.Location = new System.Drawing.Point(6, 16);
            this.labelDynamicMapType.Name = "labelDynamicMapType";
            this.labelDynamicMapType.Size = new System.Drawing.Size(105, 13);
            this.labelDynamicMapType.TabIndex = 7;
            this.labelDynamicMapType.Text = "Template Map Type:";
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.labelDynamicMapType);
            this.groupBox.Controls.Add(this.expressionBoxConditionExpression);
            this.groupBox.Controls.Add(this.enumComboBoxDynamicMapType);
            this.groupBox.Controls.Add(this.expressionBoxTargetFieldNameExpression);
            this.groupBox.Controls.Add(this.labelTargetfieldNameExpression);
            this.groupBox.Controls.Add(this.labelConditionExpression);
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox.Location = new System.Drawing.Point(0, 0);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(730, 515);
            this.groupBox.TabIndex = 8;
            this.groupBox.TabStop = false;
            // 
            // DynamicMapPropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox);
            this.Name = "DynamicMapPropertiesControl";
            this.Size = new System.Drawing.Size(730, 515);
            this.groupBox.ResumeLayout(false);
            this.groupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion Designer Methods

    }
}
