/*
 * Edits one element's entry in a MetaObjectNodeTransformList: whether the element is hidden or
 * shown, its filter expression, and whether inbound mapping is allowed. SetTransform stores the
 * list and the two paths, then RefreshControls loads the controls from an existing entry or from
 * the defaults of a fresh MetaElementTransform. The event handlers write user changes back,
 * creating the node transform and element entry on demand and pruning both once they hold only
 * default values. The _refresh flag is raised while the code itself sets control state, so those
 * changes are not written back into the list. The handlers read _transforms, so SetTransform has
 * to run before the user can interact.
 */
using System;
using System.Linq;
using System.Windows;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
	public partial class MetaFilterElementTransformControlWPF : BaseUserControlWPF
	{
		public MetaFilterElementTransformControlWPF()
		{
			InitializeComponent();
			radioButtonHide.Checked += RadioButtonHide_CheckedChanged;
			radioButtonShow.Checked += RadioButtonShow_CheckedChanged;
			expressionBox1.ExpressionChanged += ExpressionBox1_ExpressionChanged;
			checkBoxAllowInboundMapping.Checked += CheckBoxAllowInboundMapping_CheckedChanged;
			checkBoxAllowInboundMapping.Unchecked += CheckBoxAllowInboundMapping_CheckedChanged;
			// Both Checked and Unchecked go to one handler for the checkbox, while each radio
			// button reacts only to being checked.
			panelExpression.SizeChanged += PanelExpressionOnSizeChanged;
		}

		private void PanelExpressionOnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			// The editor height stays fixed and its width follows the panel; for example, a
			// 400-wide panel gives an editor 367 wide and 80 high.
			expressionBox1.SetRuleEditorHeightandWidth(ExpressionHeight, panelExpression.Width - ExpressionWidthMargin);
		}

		private const int ExpressionHeight = 80;
		private const int ExpressionWidthMargin = 33;

		private string _elementPath;
		private bool _isFlattenedOrMerged;
		private bool _isInbound;
		private bool _refresh;
		private string _transformPath;
		private MetaObjectNodeTransformList _transforms;

		public void SetTransform(MetaObjectNodeTransformList transforms, string transformPath, string elementPath, bool isInbound)
		{
			_transforms = transforms;
			_transformPath = transformPath;
			_elementPath = elementPath;
			_isInbound = isInbound;
			// This is computed before RefreshControls because it decides whether the
			// inbound-mapping checkbox is visible.
			_isFlattenedOrMerged = CheckIsFlattenedOrMerged(transformPath);

			RefreshControls();
		}

		/// <summary>
		/// Walks up the dotted path from the node itself toward the root, so "A.B.C" checks
		/// "A.B.C", then "A.B", then "A". Trimming "A" yields an empty string, which ends the
		/// recursion with false. The result is true if any level along that path has a Flatten or
		/// Merge-type transform.
		/// </summary>
		private bool CheckIsFlattenedOrMerged(string transformPath)
		{
			if (string.IsNullOrEmpty(transformPath))
			{
				return false;
			}

			if (_transforms.Contains(transformPath))
			{
				var transformType = _transforms[transformPath].TransformationType;

				if (transformType == MetaObjectTransformType.Flatten ||
				    transformType == MetaObjectTransformType.Merge ||
				    transformType == MetaObjectTransformType.MergeChar ||
				    transformType == MetaObjectTransformType.MergeNumeric)
				{
					return true;
				}
			}

			// Dropping the last segment gives the parent node's path for the next recursive check.
			var split = transformPath.Split('.');

			return CheckIsFlattenedOrMerged(string.Join(".", split.Take(split.Length - 1)));
		}

		public void SetInterpreter(NetInterpreter interpreter)
		{
			expressionBox1.Interpreter = interpreter;
		}

		private void RadioButtonShow_CheckedChanged(object sender, EventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			if (!radioButtonShow.IsChecked.GetValueOrDefault())
			{
				return;
			}

			// Choosing Show (None) with nothing stored needs no entry, because None is the default; only
			// an existing entry is updated and possibly pruned.
			if (_transforms.Contains(_transformPath) &&
			    _transforms[_transformPath].Elements.Contains(_elementPath))
			{
				var element = _transforms[_transformPath].Elements[_elementPath];
				element.TransformType = MetaElementTransformType.None;
				// DisplayShow sets the expression text and checkbox, which would otherwise
				// re-enter their handlers and write back into the list.
				_refresh = true;
				DisplayShow(element);
				// Switching to Show may leave the entry identical to the defaults, in which case
				// it and possibly its node transform are removed.
				RemoveElementIfDefault(_transforms[_transformPath], element);
				_refresh = false;
			}
			else
			{
				DisplayShow();
			}
		}

		private void RadioButtonHide_CheckedChanged(object sender, EventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			if (!radioButtonHide.IsChecked.GetValueOrDefault())
			{
				return;
			}

			// Hide differs from the default, so an entry is always created to record it.
			AddTransformIfNeeded(_transformPath);
			var transform = _transforms[_transformPath];
			AddElementIfNeeded(transform, _elementPath);

			var element = transform.Elements[_elementPath];
			element.TransformType = MetaElementTransformType.Hide;
			_refresh = true;
			DisplayHide(element);
			_refresh = false;
		}

		private void CheckBoxAllowInboundMapping_CheckedChanged(object sender, EventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			// Checked (true) is the default, so it only updates an existing entry and prunes it.
			// Unchecked is stored as false, which needs an entry created on demand.
			if (checkBoxAllowInboundMapping.IsChecked.GetValueOrDefault())
			{
				if (_transforms.Contains(_transformPath))
				{
					var transform = _transforms[_transformPath];

					if (transform.Elements.Contains(_elementPath))
					{
						var element = transform.Elements[_elementPath];
						element.AllowInboundMapping = true;
						RemoveElementIfDefault(transform, element);
					}
				}
			}
			else
			{
				AddTransformIfNeeded(_transformPath);
				var transform = _transforms[_transformPath];
				AddElementIfNeeded(transform, _elementPath);
				transform.Elements[_elementPath].AllowInboundMapping = false;
			}
		}

		private void ExpressionBox1_ExpressionChanged(object sender, EventArgs e)
		{
			if (_refresh)
			{
				return;
			}

			// A non-empty expression always needs a stored entry. An empty one is only cleared on
			// an existing entry, which is then pruned if nothing else is set.
			if (expressionBox1.Text != "")
			{
				AddTransformIfNeeded(_transformPath);
				var transform = _transforms[_transformPath];
				AddElementIfNeeded(transform, _elementPath);
				transform.Elements[_elementPath].Expression = expressionBox1.Text;
			}
			else
			{
				if (_transforms.Contains(_transformPath))
				{
					var transform = _transforms[_transformPath];

					if (transform.Elements.Contains(_elementPath))
					{
						var element = transform.Elements[_elementPath];
						element.Expression = expressionBox1.Text;
						RemoveElementIfDefault(transform, element);
					}
				}
			}
		}

		private void AddTransformIfNeeded(string name)
		{
			if (_transforms.Contains(name))
			{
				return;
			}

			var transform = new MetaObjectNodeTransform {Name = name};
			_transforms.Add(transform);
		}

		/// <summary>
		/// The node transform is removed only when it is fully default. A filter expression,
		/// transformation type or sort keys keep it even with no elements left.
		/// </summary>
		private void RemoveTransform(string name)
		{
			if (!_transforms.Contains(name))
			{
				return;
			}

			var transform = _transforms[name];

			if (IsTransformDefault(transform))
			{
				_transforms.Remove(transform);
			}
		}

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

			return transform.SortKeys.Count == 0;
		}

		private void AddElementIfNeeded(MetaObjectNodeTransform transform, string name)
		{
			if (transform.Elements.Contains(name))
			{
				return;
			}

			var element = new MetaElementTransform
			{
				Name = name
			};
			transform.Elements.Add(element);
		}

		private void RemoveElement(MetaObjectNodeTransform transform, string name)
		{
			if (transform.Elements.Contains(name))
			{
				transform.Elements.Remove(name);
			}
		}

		/// <summary>
		/// An element is default when its type is None, inbound mapping is allowed and its
		/// expression is empty. Only then is the entry at the control's current paths removed,
		/// followed by its node if that is now empty.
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

			RemoveElement(transform, _elementPath);
			RemoveTransform(_transformPath);
		}

		private void RefreshControls()
		{
			_refresh = true;
			var show = true;
			// The checkbox shows only for inbound transforms whose node and ancestors are not
			// flattened or merged. For outbound transforms, or when an ancestor is merged, it
			// collapses.
			checkBoxAllowInboundMapping.Visibility = !_isFlattenedOrMerged && _isInbound ? Visibility.Visible : Visibility.Collapsed;

			if (_transforms.Contains(_transformPath))
			{
				var transform = _transforms[_transformPath];

				if (transform.Elements.Contains(_elementPath))
				{
					var element = transform.Elements[_elementPath];

					if (element.TransformType == MetaElementTransformType.Hide)
					{
						DisplayHide(element);
					}
					else if (element.TransformType == MetaElementTransformType.None)
					{
						DisplayShow(element);
					}

					// An element with a stored entry is displayed from that entry even if its type
					// is neither Hide nor None; only a missing entry falls back to defaults.
					show = false;
				}
			}

			if (show)
			{
				DisplayShow();
			}

			_refresh = false;
		}

		/// <summary>
		/// Under Hide, the expression panel collapses and the checkbox shows the stored value but
		/// is disabled.
		/// </summary>
		private void DisplayHide(MetaElementTransform element)
		{
			radioButtonHide.IsChecked = true;
			panelExpression.Visibility = Visibility.Collapsed;
			checkBoxAllowInboundMapping.IsChecked = element.AllowInboundMapping;
			checkBoxAllowInboundMapping.IsEnabled = false;
		}

		private void DisplayShow(MetaElementTransform element)
		{
			radioButtonShow.IsChecked = true;
			panelExpression.Visibility = Visibility.Visible;
			expressionBox1.Text = element.Expression;
			checkBoxAllowInboundMapping.IsChecked = element.AllowInboundMapping;
			checkBoxAllowInboundMapping.IsEnabled = true;
		}

		/// <summary>
		/// Displays the defaults of a new MetaElementTransform through whichever branch its default
		/// TransformType selects. If that type is neither Hide nor None, no control is changed.
		/// </summary>
		private void DisplayShow()
		{
			var element = new MetaElementTransform();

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
	    /// Sets the visible captions from the localized resource strings after the base class
	    /// localizes its own.
	    /// </summary>
	    protected override void LocalizeStrings()
	    {
		    base.LocalizeStrings();

		    radioButtonHide.Content                      = Localizable.Controls.Hide;
		    radioButtonShow.Content                      = Localizable.Controls.Show;
		    labelExpression.Content                      = Localizable.Controls.FilterExpression;
		    labelOptional.Content                        = Localizable.Controls.RuleToFilterOutItemsInTheCollection;
		    checkBoxAllowInboundMapping.Content          = Localizable.Controls.CheckBoxAllowInboundMapping_Text;
	    }
	}
}
