/*
 * Edits the transform for one node path inside a caller-owned MetaObjectNodeTransformList.
 * SetTransform stores the list, path and reference flag, then RefreshControls loads that path's
 * entry, or defaults, into the radio buttons, spinners, expression box and sort-key grid while
 * _refresh is set. After that, each user change goes through AddTransform to make sure an entry
 * exists, updates it, and calls a Display method to show or hide panels. Show, an emptied
 * expression and sort-key deletion go through RemoveTransform, which deletes an entry only when it
 * is back to its default state, so the list keeps only nodes that differ from default.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

namespace Selmerel.Controls
{
    public partial class MetaFilterObjectNodeTransformControlWPF : BaseUserControlWPF
    {
        /// <summary>
        /// When true, RefreshControls disables the Flatten, Route, RouteMultiple and Merge buttons,
        /// and EnableExpression and EnableSortKeys always collapse their panels whatever they are
        /// asked.
        /// </summary>
        private bool _isReference;
        /// <summary>
        /// Raised by RefreshControls while it writes control values; every change handler returns
        /// early while it is set, so loading an entry neither creates, edits nor removes list
        /// items.
        /// </summary>
        private bool _refresh;
        /// <summary>
        /// Key of the edited entry in _transforms, also used as the entry's Name when AddTransform
        /// creates one.
        /// </summary>
        private string _transformPath;
        /// <summary>
        /// Shared list passed in by SetTransform and edited in place; no copy is made here.
        /// </summary>
        private MetaObjectNodeTransformList _transforms;
        /// <summary>
        /// Fixed editor height; the width is derived from the panel, e.g. a panel 400 wide gives
        /// 400 - 33 = 367.
        /// </summary>
        private const int ExpressionHeight = 80;
        private const int ExpressionWidthMargin = 33;

        /// <summary>
        /// Handlers wired here read _transforms and _transformPath, which only SetTransform
        /// assigns, so the control is meant to receive SetTransform before the user edits it.
        /// </summary>
        public MetaFilterObjectNodeTransformControlWPF()
        {
            InitializeComponent();
            numericUpDownCount.ValueChanged += NumericUpDownCount_ValueChanged;
            numericUpDownCountMerge.ValueChanged += NumericUpDownCountMerge_ValueChanged;




            // Only Checked is subscribed, so un-checking a button raises nothing; each handler
            // still re-tests IsChecked.
            radioButtonShow.Checked += RadioButtonShow_CheckedChanged;
            radioButtonFlatten.Checked += RadioButtonFlatten_CheckedChanged;
            radioButtonHide.Checked += RadioButtonHide_CheckedChanged;
            radioButtonRoute.Checked += RadioButtonRoute_CheckedChanged;
            radioButtonRouteMultiple.Checked += RadioButtonRouteMultiple_CheckedChanged;
            radioButtonMerge.Checked += RadioButtonMerge_CheckedChanged;
            expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
            sortKeysGrid1.OnSortKeysNull += SortKeysGrid1_OnSortKeysNull;
            sortKeysGrid1.OnSortKeysDelete += SortKeysGrid1_OnSortKeysDelete;
            panelExpression.SizeChanged += PanelExpressionOnSizeChanged;
        }

        private void PanelExpressionOnSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Recomputed on every size change so the rule editor tracks the panel width at the
            // fixed height.
            expressionBox1.SetRuleEditorHeightandWidth(ExpressionHeight, panelExpression.Width - ExpressionWidthMargin);
        }

        public MetaObjectTransformType[] AllowedTransformations { get; set; }

        /// <summary>
        /// Creates the entry if needed and hands the grid that entry's own SortKeys collection, so
        /// later grid edits land directly in the shared list.
        /// </summary>
        private void SortKeysGrid1_OnSortKeysNull()
        {
            AddTransform(_transformPath);
            var transform = _transforms[_transformPath];
            sortKeysGrid1.SortKeys = transform.SortKeys;
        }

        private void SortKeysGrid1_OnSortKeysDelete()
        {
            // Removal only succeeds if the entry has returned to default after the keys were
            // deleted.
            RemoveTransform(_transformPath);
        }

        private void RadioButtonHide_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonHide.IsChecked.GetValueOrDefault()) return;

            // Creating the entry first guarantees the lookup on the next line finds one.
            AddTransform(_transformPath);
            _transforms[_transformPath].TransformationType = MetaObjectTransformType.Hide;
            DisplayHide();
        }

        private void RadioButtonFlatten_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonFlatten.IsChecked.GetValueOrDefault()) return;

            AddTransform(_transformPath);
            _transforms[_transformPath].TransformationType = MetaObjectTransformType.Flatten;
            // Selecting Flatten always resets the count to 1, discarding any earlier Flatten or
            // Merge count.
            _transforms[_transformPath].ItemCount = 1;
            DisplayFlatten();
        }

        private void RadioButtonShow_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonShow.IsChecked.GetValueOrDefault()) return;

            // Setting the type to None first is what lets IsTransformDefault pass; an entry with a
            // filter, sort keys or elements is still kept.
            if (_transforms.Contains(_transformPath))
                _transforms[_transformPath].TransformationType = MetaObjectTransformType.None;
            RemoveTransform(_transformPath); // show = do not modify 
            DisplayShow();
        }
        private void RadioButtonRoute_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonRoute.IsChecked.GetValueOrDefault()) return;

            AddTransform(_transformPath);
            _transforms[_transformPath].TransformationType = MetaObjectTransformType.Route;
            DisplayRoute();
        }
        
        private void RadioButtonRouteMultiple_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonRouteMultiple.IsChecked.GetValueOrDefault()) return;

            AddTransform(_transformPath);
            _transforms[_transformPath].TransformationType = MetaObjectTransformType.RouteMultiple;
            DisplayRouteMultiple();
        }

        private void RadioButtonMerge_CheckedChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!radioButtonMerge.IsChecked.GetValueOrDefault()) return;

            AddTransform(_transformPath);
            _transforms[_transformPath].TransformationType = MetaObjectTransformType.Merge;
            // Merge shares ItemCount with Flatten and likewise restarts at 1.
            _transforms[_transformPath].ItemCount = 1;

            DisplayMerge();
        }
        private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            // Non-empty text creates the entry; empty text attempts removal, which fails if the
            // entry still has a type, sort keys or elements.
            if (!string.IsNullOrEmpty(expressionBox1.Text))
                AddTransform(_transformPath);
            else
                RemoveTransform(_transformPath);

            // Reached with no entry only when the text was empty and removal succeeded, so there
            // is nothing to store.
            if (!_transforms.Contains(_transformPath))
                return;

            _transforms[_transformPath].FilterExpression = expressionBox1.Text;
        }

        #region SetTransform Method

        public void SetTransform(MetaObjectNodeTransformList transforms, string transformpath, IMetaObject meta,
            bool isReference)
        {
            _transforms = transforms;
            _transformPath = transformpath;
            _isReference = isReference;

            // The path is validated against the supplied meta object, and the meta it resolves to
            // becomes the sort grid's field source.
            var op = new ObjectPath(transformpath);
            op.Validate(meta);
            sortKeysGrid1.Meta = op.Meta;

            RefreshControls();
        }

        public void SetInterpreter(NetInterpreter interpreter)
        {
            expressionBox1.Interpreter = interpreter;
            metaFilterRouterControl1.MetaFilterInterpreter = interpreter;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Idempotent: an existing entry is left untouched, so handlers can call this on every
        /// change.
        /// </summary>
        private void AddTransform(string name)
        {
            if (_transforms.Contains(name)) return;

            var objectNodeTransform = new MetaObjectNodeTransform
            {
                Name = name
            };
            _transforms.Add(objectNodeTransform);
        }

        /// <summary>
        /// Never removes an entry that still carries settings; a missing entry is ignored.
        /// </summary>
        private void RemoveTransform(string name)
        {
            if (!_transforms.Contains(name))
                return;

            var transform = _transforms[name];
            if (IsTransformDefault(transform))
                _transforms.Remove(transform);
        }

        /// <summary>
        /// Default means no elements, no filter expression, type None and no sort keys; ItemCount
        /// is not checked, so a count alone never keeps an entry.
        /// </summary>
        private bool IsTransformDefault(MetaObjectNodeTransform transform)
        {
            if (transform.Elements.Count != 0) return false;
            if (!string.IsNullOrEmpty(transform.FilterExpression)) return false;
            if (transform.TransformationType != MetaObjectTransformType.None) return false;
            if (transform.SortKeys.Count != 0) return false;

            return true;
        }

        private void EnableFlatten(bool b)
        {
            // Copies the stored count into the spinner before toggling it, so the spinner shows
            // the entry's value.
            RefreshNumericUpDownCounters();
            numericUpDownCount.IsEnabled = b;
        }

        private void EnableExpression(bool b)
        {
            if (_isReference)
            {
                panelExpression.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            panelExpression.Visibility = b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // Hiding the expression panel also blanks the text, so a hidden filter is not left
            // displayed.
            if (!b)
                expressionBox1.Text = "";
        }

        /// <summary>
        /// This and EnableRouterMultiple drive the same panelRouter, so whichever is called last
        /// decides its visibility; DisplayRoute calls EnableRouterMultiple(false) before
        /// EnableRouter(true) and the panel ends visible.
        /// </summary>
        private void EnableRouter(bool b)
        {
            panelRouter.Visibility = b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        private void EnableRouterMultiple(bool b)
        {
            panelRouter.Visibility = b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void EnableMerge(bool b)
        {
            RefreshNumericUpDownCounters();
            numericUpDownCountMerge.IsEnabled = b;
        }

        private void EnableSortKeys(bool b)
        {
            if (_isReference)
            {
                panelSortKeys.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            panelSortKeys.Visibility = b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Writes the count only into the spinner matching the entry's type; for any other type
        /// both spinners keep their values.
        /// </summary>
        private void RefreshNumericUpDownCounters()
        {
            if (!_transforms.Contains(_transformPath)) return;
            var transform = _transforms[_transformPath];


            if (transform.TransformationType == MetaObjectTransformType.Flatten)
                numericUpDownCount.Value = + transform.ItemCount;
            else  if (transform.TransformationType == MetaObjectTransformType.Merge)
                numericUpDownCountMerge.Value = +transform.ItemCount;
        }

        #endregion

        #region Events

        /// <summary>
        /// Both spinners write the same ItemCount field, and nothing is written when no entry
        /// exists for the path.
        /// </summary>
        private void NumericUpDownCount_ValueChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!_transforms.Contains(_transformPath)) return;
            // The cast truncates any fractional spinner value toward zero.
            _transforms[_transformPath].ItemCount = (int)numericUpDownCount.Value;
        }

        private void NumericUpDownCountMerge_ValueChanged(object sender, EventArgs e)
        {
            if (_refresh) return;
            if (!_transforms.Contains(_transformPath)) return;
            _transforms[_transformPath].ItemCount = (int)numericUpDownCountMerge.Value;
        }
        #endregion

        #region Level of die Display
        /// <summary>
        /// Show and Flatten keep the expression and sort-key panels; Route, RouteMultiple, Merge
        /// and Hide hide them, which also clears the expression text.
        /// </summary>
        private void DisplayShow()
        {
            EnableFlatten(false);
            EnableExpression(true);
            EnableSortKeys(true);
            EnableRouter(false);
            EnableRouterMultiple(false);
            EnableMerge(false);
        }

        private void DisplayFlatten()
        {
            EnableFlatten(true);
            EnableExpression(true);
            EnableSortKeys(true);
            EnableRouter(false);
            EnableRouterMultiple(false);
            EnableMerge(false);
        }

        private void DisplayRoute()
        {
            EnableFlatten(false);
            EnableExpression(false);
            EnableSortKeys(false);
            EnableRouterMultiple(false);
            EnableRouter(true);

            // The entry exists here because the radio handler or RefreshControls found or created
            // it before calling this.
            var transform = _transforms[_transformPath];
            metaFilterRouterControl1.Transform = transform;
        }

        private void DisplayRouteMultiple()
        {
            EnableFlatten(false);
            EnableExpression(false);
            EnableSortKeys(false);
            EnableRouter(false);
            EnableRouterMultiple(true);

            var transform = _transforms[_transformPath];
            metaFilterRouterControl1.Transform = transform;
        }

        private void DisplayMerge()
        {
            EnableFlatten(false);
            EnableExpression(false);
            EnableSortKeys(false);
            EnableRouter(false);
            EnableRouterMultiple(false);
            EnableMerge(true);
        }

        private void DisplayHide()
        {
            EnableFlatten(false);
            EnableExpression(false);
            EnableRouter(false);
            EnableRouterMultiple(false);
            EnableSortKeys(false);
            EnableMerge(false);
        }

        #endregion
        private void RefreshControls()
        {
            // Set before any control is touched, so the Checked and ValueChanged events raised
            // below are ignored by the handlers.
            _refresh = true;

            // Hide and Show depend only on AllowedTransformations, while the other four are also
            // disabled for references.
            radioButtonFlatten.IsEnabled =
                !_isReference && IsTransformTypeAllowed(MetaObjectTransformType.Flatten);
            radioButtonRoute.IsEnabled =
                !_isReference && IsTransformTypeAllowed(MetaObjectTransformType.Route);
            radioButtonRouteMultiple.IsEnabled =
                !_isReference && IsTransformTypeAllowed(MetaObjectTransformType.RouteMultiple);
            radioButtonMerge.IsEnabled =
                !_isReference && IsTransformTypeAllowed(MetaObjectTransformType.Merge);
            radioButtonHide.IsEnabled = IsTransformTypeAllowed(MetaObjectTransformType.Hide);
            radioButtonShow.IsEnabled = IsTransformTypeAllowed(MetaObjectTransformType.None);

            if (_transforms.Contains(_transformPath))
            {
                MetaObjectNodeTransform transform = _transforms[_transformPath];

                // Checking the matching button and calling its Display method restores both the
                // selection and the panel layout, since the handlers are suppressed during
                // refresh.
                switch (transform.TransformationType)
                {
                    case MetaObjectTransformType.Hide:
                        radioButtonHide.IsChecked = true;
                        DisplayHide();
                        break;
                    case MetaObjectTransformType.Flatten:
                        radioButtonFlatten.IsChecked = true;
                        DisplayFlatten();
                        break;
                    case MetaObjectTransformType.Route:
                        radioButtonRoute.IsChecked = true;
                        DisplayRoute();
                        break;
                    case MetaObjectTransformType.RouteMultiple:
                        radioButtonRouteMultiple.IsChecked = true;
                        DisplayRouteMultiple();
                        break;
                    case MetaObjectTransformType.Merge:
                        radioButtonMerge.IsChecked = true;
                        DisplayMerge();
                        break;
                    case MetaObjectTransformType.None:
                        radioButtonShow.IsChecked = true;
                        DisplayShow();
                        break;
                }

                expressionBox1.Text = transform.FilterExpression;

                // A count below 1 is clamped and written back to the shared entry, e.g. ItemCount
                // 0 becomes 1 in the list even though nothing else is edited.
                if (transform.ItemCount < 1)
                {
                    transform.ItemCount = 1;
                }
                
                // Both spinners show the same count, because one ItemCount backs both Flatten and
                // Merge.
                numericUpDownCount.Value = transform.ItemCount;
                numericUpDownCountMerge.Value = transform.ItemCount;
                sortKeysGrid1.SortKeys = transform.SortKeys;
                sortKeysGrid1.RefreshGrid();
            }
            else
            {
                // With no entry, the control shows Show with count 1, empty filter and no sort-key
                // collection, without adding anything to the list.
                DisplayShow();
                radioButtonShow.IsChecked = true;

                numericUpDownCount.Value = 1;
                numericUpDownCountMerge.Value = 1;
                expressionBox1.Text = "";
                sortKeysGrid1.SortKeys = null;
                sortKeysGrid1.RefreshGrid();
            }
            _refresh = false;
        }

        private bool IsTransformTypeAllowed(MetaObjectTransformType type)
        {
            // Array.IndexOf throws ArgumentNullException on a null array, so
            // AllowedTransformations has to be assigned before SetTransform triggers
            // RefreshControls.
            return Array.IndexOf(AllowedTransformations, type) >= 0;
        }

        protected override void LocalizeStrings()
        {
            // Base strings are applied first; the button and label texts set here take effect
            // afterwards.
            base.LocalizeStrings();
            radioButtonMerge.Content = Localizable.Controls.MergeWithItemCount;
            radioButtonRoute.Content = Localizable.Controls.FlattenBasedOnRules;
            radioButtonHide.Content = Localizable.Controls.Hide;
            radioButtonFlatten.Content = Localizable.Controls.FlattenWithItemCount;
            radioButtonShow.Content = Localizable.Controls.Show;
            
            labelOptional.Content = Localizable.Controls.RuleToFilterOutItemsInTheCollection;
            labelRouteBased.Content = Localizable.Controls.Returnsallitemsinthecollectionmatchingtherule;
            labelFlattenBased.Content = Localizable.Controls.Returnsfirstiteminthecollectionmatchingtherule;
            labelExpression.Content = Localizable.Controls.FilterExpression;
            label1.Content = Localizable.Controls.SortBasedOnKeys;
            label2.Content = Localizable.Controls.RulesToFlattenTheCollection;
            metaFilterRouterControl1.ExpressionDescriptionNameLabel = Localizable.Controls.UserControlExpressionBuilderCustom_labelDescription_Text;
            radioButtonRouteMultiple.Content = Localizable.Controls.RadioButtonRouteMultiple_Text;

        }
    }
}
