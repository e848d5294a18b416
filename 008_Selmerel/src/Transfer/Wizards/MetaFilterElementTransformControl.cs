/*
 * Edits one element's settings inside a list of node transforms: whether it is shown or hidden,
 * whether inbound mapping is allowed, and an optional calculation formula. SetTransform binds the
 * list and the two paths, then RefreshControls paints the controls from what is stored. When the
 * user changes a control, its handler writes to the list. Non-default settings create the node
 * transform and element entries on demand, and settings returned to defaults remove them again
 * through RemoveElementIfDefault. The handlers read _Transforms without a null check, so
 * SetTransform has to run before the user can touch any control.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// Hosts a Show/Hide radio pair, an inbound-mapping checkbox and a formula box, all bound to
    /// one element of one node transform.
    /// </summary>
    public class MetaFilterElementTransformControl : BaseUserControl
    {
        /// <summary>
        /// Dotted key of the node transform in _Transforms; CheckIsFlattenedOrMerged also walks its
        /// shorter prefixes.
        /// </summary>
        private string _TransformPath;

        /// <summary>
        /// Key of the element inside the node transform's Elements collection.
        /// </summary>
        private string _ElementPath;

        private MetaObjectNodeTransformList _Transforms;

        private bool _IsInbound;

        /// <summary>
        /// Computed once per SetTransform call; its only effect is hiding the inbound-mapping
        /// checkbox.
        /// </summary>
        private bool _IsFlattenedOrMerged;

        /// <summary>
        /// True while code is writing to the controls, so the change handlers return early instead
        /// of treating those writes as user edits.
        /// </summary>
        private bool _Refresh;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;

        private System.Windows.Forms.CheckBox checkBoxAllowInboundMapping;

        private System.Windows.Forms.GroupBox groupBox1;

        private System.Windows.Forms.RadioButton radioButtonHide;

        private System.Windows.Forms.RadioButton radioButtonShow;

        private System.Windows.Forms.Panel panelExpression;

        private System.Windows.Forms.Label labelOptional;

        private System.Windows.Forms.Label labelExpression;

        private Selmerel.WindowsControls.ExpressionBox expressionBox1;

        public MetaFilterElementTransformControl()
        {
            // The handlers are attached only after InitializeComponent, so the designer's initial
            // property settings never reach them.
            InitializeComponent();
            radioButtonHide.CheckedChanged += RadioButtonHide_CheckedChanged;
            radioButtonShow.CheckedChanged += RadioButtonShow_CheckedChanged;
            expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
            checkBoxAllowInboundMapping.CheckedChanged += CheckBoxAllowInboundMapping_CheckedChanged;
        }

        public void SetTransform(MetaObjectNodeTransformList transforms, string transformpath, string elementpath, bool isInbound)
        {
            _Transforms = transforms;
            _TransformPath = transformpath;
            _ElementPath = elementpath;
            _IsInbound = isInbound;
            // This has to follow the assignment of _Transforms, because CheckIsFlattenedOrMerged
            // looks transforms up in that list.
            _IsFlattenedOrMerged = CheckIsFlattenedOrMerged(transformpath);
            RefreshControls();
        }

        /// <summary>
        /// Returns true if the path, or any ancestor path formed by dropping trailing dot segments,
        /// names a Flatten, CreateAsFlattenedAndSplit, Merge or MergeAsSplit transform. Example:
        /// "A.B.C" checks "A.B.C", then "A.B", then "A". "A" splits to one segment, Take(0) joins
        /// to "", and the empty-string guard ends the recursion with false.
        /// </summary>
        private bool CheckIsFlattenedOrMerged(string transformpath)
        {
            if (string.IsNullOrEmpty(transformpath))
            {
                return false;
            }
            if (_Transforms.Contains(transformpath))
            {
                MetaObjectNodeTransform transform = _Transforms[transformpath];
                if (transform.TransformationType == MetaObjectTransformType.Flatten || transform.TransformationType == MetaObjectTransformType.CreateAsFlattenedAndSplit || transform.TransformationType == MetaObjectTransformType.Merge || transform.TransformationType == MetaObjectTransformType.MergeAsSplit)
                {
                    return true;
                }
            }
            var transformPaths = transformpath.Split('.');
            return CheckIsFlattenedOrMerged(string.Join(".", transformPaths.Take(transformPaths.Length - 1)));
        }

        /// <summary>
        /// Hands the interpreter to the formula box, which uses it for editing the expression.
        /// </summary>
        public void SetInterpreter(NetInterpreter interpreter)
        {
            expressionBox1.Interpreter = interpreter;
        }

        /// <summary>
        /// Fires for both checking and unchecking, so only the checked case acts. If an element
        /// entry exists, its type is reset to None and the entry may be removed. If no entry
        /// exists, nothing is stored and only the default display is painted.
        /// </summary>
        private void RadioButtonShow_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }
            if (radioButtonShow.Checked)
            {
                if (_Transforms.Contains(_TransformPath))
                {
                    MetaObjectNodeTransform transform = _Transforms[_TransformPath];
                    if (transform.Elements.Contains(_ElementPath))
                    {
                        MetaElementTransform element = transform.Elements[_ElementPath];
                        element.TransformType = MetaElementTransformType.None;
                        // DisplayShow sets the formula text and the checkbox, which would re-enter
                        // the other handlers without this guard.
                        _Refresh = true;
                        DisplayShow(element);
                        RemoveElementIfDefault(transform, element);
                        _Refresh = false;
                        return;
                    }
                }
                DisplayShow();
            }
        }

        /// <summary>
        /// Hide is a non-default setting, so the node transform and element entries are always
        /// created before the type is set.
        /// </summary>
        private void RadioButtonHide_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }
            if (radioButtonHide.Checked)
            {
                AddTransformIfNeeded(_TransformPath);
                MetaObjectNodeTransform transform = _Transforms[_TransformPath];
                AddElementIfNeeded(transform, _ElementPath);
                MetaElementTransform element = transform.Elements[_ElementPath];
                element.TransformType = MetaElementTransformType.Hide;
                _Refresh = true;
                DisplayHide(element);
                _Refresh = false;
            }
        }

        /// <summary>
        /// Checked is the default (AllowInboundMapping true), so checking only updates an existing
        /// entry and then tries to prune it. Unchecking stores false, creating the entries if
        /// needed.
        /// </summary>
        private void CheckBoxAllowInboundMapping_CheckedChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }
            if (checkBoxAllowInboundMapping.Checked)
            {
                if (_Transforms.Contains(_TransformPath))
                {
                    MetaObjectNodeTransform transform = _Transforms[_TransformPath];
                    if (transform.Elements.Contains(_ElementPath))
                    {
                        MetaElementTransform element = transform.Elements[_ElementPath];
                        element.AllowInboundMapping = true;
                        RemoveElementIfDefault(transform, element);
                        return;
                    }
                }
            }
            else
            {
                AddTransformIfNeeded(_TransformPath);
                MetaObjectNodeTransform transform2 = _Transforms[_TransformPath];
                AddElementIfNeeded(transform2, _ElementPath);
                transform2.Elements[_ElementPath].AllowInboundMapping = false;
            }
        }

        /// <summary>
        /// Non-empty text stores the formula and creates entries as needed. Empty text clears the
        /// stored formula on an existing entry and then lets RemoveElementIfDefault prune it.
        /// </summary>
        private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
        {
            if (_Refresh)
            {
                return;
            }
            if (expressionBox1.Text != "")
            {
                AddTransformIfNeeded(_TransformPath);
                MetaObjectNodeTransform transform = _Transforms[_TransformPath];
                AddElementIfNeeded(transform, _ElementPath);
                transform.Elements[_ElementPath].Expression = expressionBox1.Text;
                return;
            }
            if (_Transforms.Contains(_TransformPath))
            {
                MetaObjectNodeTransform transform2 = _Transforms[_TransformPath];
                if (transform2.Elements.Contains(_ElementPath))
                {
                    MetaElementTransform element = transform2.Elements[_ElementPath];
                    element.Expression = expressionBox1.Text;
                    RemoveElementIfDefault(transform2, element);
                }
            }
        }

        /// <summary>
        /// Creates an empty node transform named by the path only when none exists, so existing
        /// settings are never replaced.
        /// </summary>
        private void AddTransformIfNeeded(string name)
        {
            if (!_Transforms.Contains(name))
            {
                MetaObjectNodeTransform item = new MetaObjectNodeTransform
                {
                    Name = name
                };
                _Transforms.Add(item);
            }
        }

        /// <summary>
        /// Removes the node transform only when IsTransformDefault finds nothing stored on it, so
        /// other elements, filters or sort keys keep it alive.
        /// </summary>
        private void RemoveTransform(string name)
        {
            if (_Transforms.Contains(name))
            {
                MetaObjectNodeTransform metaObjectNodeTransform = _Transforms[name];
                if (IsTransformDefault(metaObjectNodeTransform))
                {
                    _Transforms.Remove(metaObjectNodeTransform);
                }
            }
        }

        /// <summary>
        /// A node transform counts as default when it has no element entries, no filter expression,
        /// no transformation type and no sort keys.
        /// </summary>
        private bool IsTransformDefault(MetaObjectNodeTransform transform)
        {
            if (transform.Elements.Count != 0)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(transform.FilterExpression))
            {
                return false;
            }
            if (transform.TransformationType != MetaObjectTransformType.None)
            {
                return false;
            }
            if (transform.SortKeys.Count != 0)
            {
                return false;
            }
            return true;
        }

        private void AddElementIfNeeded(MetaObjectNodeTransform transform, string name)
        {
            if (!transform.Elements.Contains(name))
            {
                MetaElementTransform metaElementTransform = new MetaElementTransform();
                metaElementTransform.Name = name;
                MetaElementTransform item = metaElementTransform;
                transform.Elements.Add(item);
            }
        }

        private void RemoveElement(MetaObjectNodeTransform transform, string name)
        {
            if (transform.Elements.Contains(name))
            {
                transform.Elements.Remove(name);
            }
        }

        /// <summary>
        /// An element is kept only while it holds a non-default setting: Hide, disallowed inbound
        /// mapping, or a formula. Once all three are back at their defaults it is deleted, and its
        /// node transform is deleted too if nothing else is stored on it.
        /// </summary>
        private void RemoveElementIfDefault(MetaObjectNodeTransform transform, MetaElementTransform element)
        {
            if (element.TransformType != MetaElementTransformType.None)
            {
                return;
            }
            if (!element.AllowInboundMapping)
            {
                return;
            }
            if (!string.IsNullOrEmpty(element.Expression))
            {
                return;
            }
            RemoveElement(transform, _ElementPath);
            RemoveTransform(_TransformPath);
        }

        /// <summary>
        /// The flag stays true when no element entry is stored, in which case the defaults of a new
        /// MetaElementTransform are painted. The whole refresh runs under _Refresh so painting does
        /// not write back.
        /// </summary>
        private void RefreshControls()
        {
            _Refresh = true;
            bool flag = true;
            // The checkbox is offered only for inbound transfers, and never when this node or any
            // ancestor is flattened or merged.
            checkBoxAllowInboundMapping.Visible = !_IsFlattenedOrMerged && _IsInbound;
            if (_Transforms.Contains(_TransformPath))
            {
                MetaObjectNodeTransform transform = _Transforms[_TransformPath];
                if (transform.Elements.Contains(_ElementPath))
                {
                    MetaElementTransform element = transform.Elements[_ElementPath];
                    // A stored TransformType other than Hide or None leaves the controls as they
                    // were.
                    if (element.TransformType == MetaElementTransformType.Hide)
                    {
                        DisplayHide(element);
                    }
                    else if (element.TransformType == MetaElementTransformType.None)
                    {
                        DisplayShow(element);
                    }
                    flag = false;
                }
            }
            if (flag)
            {
                DisplayShow();
            }
            _Refresh = false;
        }

        /// <summary>
        /// A hidden element has no formula to edit, so the formula panel is hidden; the checkbox
        /// shows the stored value but is disabled.
        /// </summary>
        private void DisplayHide(MetaElementTransform element)
        {
            radioButtonHide.Checked = true;
            panelExpression.Visible = false;
            checkBoxAllowInboundMapping.Checked = element.AllowInboundMapping;
            checkBoxAllowInboundMapping.Enabled = false;
        }

        /// <summary>
        /// Restores the formula panel and re-enables the checkbox alongside the stored formula and
        /// inbound-mapping value.
        /// </summary>
        private void DisplayShow(MetaElementTransform element)
        {
            radioButtonShow.Checked = true;
            panelExpression.Visible = true;
            expressionBox1.Text = element.Expression;
            checkBoxAllowInboundMapping.Checked = element.AllowInboundMapping;
            checkBoxAllowInboundMapping.Enabled = true;
        }

        /// <summary>
        /// Paints a fresh MetaElementTransform, so the display follows that type's default values;
        /// the branch picks the Hide or Show layout from its default TransformType.
        /// </summary>
        private void DisplayShow()
        {
            MetaElementTransform element = new MetaElementTransform();
            if (element.TransformType == MetaElementTransformType.Hide)
            {
                DisplayHide(element);
            }
            else if (element.TransformType == MetaElementTransformType.None)
            {
                DisplayShow(element);
            }
        }

        /// <summary>
        /// Releases the designer component container along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the radio buttons and checkbox in a group box at the top, with the formula
        /// panel below it. The formula panel is the part that DisplayHide and DisplayShow toggle.
        /// </summary>
        private void InitializeComponent()
        {
            panel1 = new System.Windows.Forms.Panel();
            panelExpression = new System.Windows.Forms.Panel();
            labelOptional = new System.Windows.Forms.Label();
            labelExpression = new System.Windows.Forms.Label();
            expressionBox1 = new Selmerel.WindowsControls.ExpressionBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            checkBoxAllowInboundMapping = new System.Windows.Forms.CheckBox();
            radioButtonHide = new System.Windows.Forms.RadioButton();
            radioButtonShow = new System.Windows.Forms.RadioButton();
            panel1.SuspendLayout();
            panelExpression.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            panel1.BackColor = System.Drawing.SystemColors.Window;
            panel1.Controls.Add(panelExpression);
            panel1.Controls.Add(groupBox1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(460, 223);
            panel1.TabIndex = 1;
            panelExpression.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            panelExpression.BackColor = System.Drawing.SystemColors.Window;
            panelExpression.Controls.Add(labelOptional);
            panelExpression.Controls.Add(labelExpression);
            panelExpression.Controls.Add(expressionBox1);
            panelExpression.Location = new System.Drawing.Point(0, 73);
            panelExpression.Name = "panelExpression";
            panelExpression.Padding = new System.Windows.Forms.Padding(8);
            panelExpression.Size = new System.Drawing.Size(460, 131);
            panelExpression.TabIndex = 11;
            labelOptional.AutoEllipsis = true;
            labelOptional.BackColor = System.Drawing.SystemColors.Window;
            labelOptional.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
            labelOptional.ForeColor = System.Drawing.SystemColors.GrayText;
            labelOptional.Location = new System.Drawing.Point(119, 12);
            labelOptional.Name = "labelOptional";
            labelOptional.Size = new System.Drawing.Size(161, 13);
            labelOptional.TabIndex = 2;
            labelOptional.Text = "(Rule to assign value to the field)";
            labelExpression.AutoEllipsis = true;
            labelExpression.BackColor = System.Drawing.SystemColors.Window;
            labelExpression.Location = new System.Drawing.Point(11, 12);
            labelExpression.Name = "labelExpression";
            labelExpression.Size = new System.Drawing.Size(102, 13);
            labelExpression.TabIndex = 1;
            labelExpression.Text = "Calculation Formula:";
            expressionBox1.AllowEmptyExpression = false;
            expressionBox1.AllowSkinning = true;
            expressionBox1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            expressionBox1.ApplyControlFormatting = false;
            expressionBox1.BackColor = System.Drawing.SystemColors.Window;
            expressionBox1.IncludeAggregateFunctions = false;
            expressionBox1.IsBoolean = false;
            expressionBox1.Location = new System.Drawing.Point(11, 28);
            expressionBox1.MultiLine = true;
            expressionBox1.Name = "expressionBox1";
            expressionBox1.ReturnType = null;
            expressionBox1.ShowChildNodes = true;
            expressionBox1.Size = new System.Drawing.Size(438, 59);
            expressionBox1.TabIndex = 0;
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.BackColor = System.Drawing.SystemColors.Window;
            groupBox1.Controls.Add(checkBoxAllowInboundMapping);
            groupBox1.Controls.Add(radioButtonHide);
            groupBox1.Controls.Add(radioButtonShow);
            groupBox1.Location = new System.Drawing.Point(11, 3);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new System.Windows.Forms.Padding(8);
            groupBox1.Size = new System.Drawing.Size(438, 64);
            groupBox1.TabIndex = 6;
            groupBox1.TabStop = false;
            checkBoxAllowInboundMapping.AutoEllipsis = true;
            checkBoxAllowInboundMapping.BackColor = System.Drawing.SystemColors.Window;
            checkBoxAllowInboundMapping.Location = new System.Drawing.Point(69, 14);
            checkBoxAllowInboundMapping.Name = "checkBoxAllowInboundMapping";
            checkBoxAllowInboundMapping.Size = new System.Drawing.Size(137, 17);
            checkBoxAllowInboundMapping.TabIndex = 1;
            checkBoxAllowInboundMapping.Text = "Allow Inbound Mapping";
            checkBoxAllowInboundMapping.UseVisualStyleBackColor = false;
            radioButtonHide.AutoEllipsis = true;
            radioButtonHide.BackColor = System.Drawing.SystemColors.Window;
            radioButtonHide.Location = new System.Drawing.Point(11, 36);
            radioButtonHide.Name = "radioButtonHide";
            radioButtonHide.Size = new System.Drawing.Size(47, 17);
            radioButtonHide.TabIndex = 3;
            radioButtonHide.TabStop = true;
            radioButtonHide.Text = "Hide";
            radioButtonHide.UseVisualStyleBackColor = false;
            radioButtonShow.AutoEllipsis = true;
            radioButtonShow.BackColor = System.Drawing.SystemColors.Window;
            radioButtonShow.Location = new System.Drawing.Point(11, 13);
            radioButtonShow.Name = "radioButtonShow";
            radioButtonShow.Size = new System.Drawing.Size(52, 17);
            radioButtonShow.TabIndex = 0;
            radioButtonShow.TabStop = true;
            radioButtonShow.Text = "Show";
            radioButtonShow.UseVisualStyleBackColor = false;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(panel1);
            base.Name = "MetaFilterElementTransformControl";
            base.Size = new System.Drawing.Size(460, 223);
            panel1.ResumeLayout(false);
            panelExpression.ResumeLayout(false);
            panelExpression.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
