/*
 * Edits the DynamicMapProperties object held as the base class's current instance through a
 * map-type combo box and two boolean expression boxes. RefreshView copies the object's values into
 * the controls while _ModifiedByRefresh is set. The change handlers, which write control values
 * back into the object, skip those programmatic updates. Both expression boxes are editable only
 * when the map type is Conditional.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public partial class DynamicMapPropertiesControlWpf : BaseUserControlWPF
{
    public DynamicMapPropertiesControlWpf()
    {
        InitializeComponent();
        InitializeEventHandlers();
    }

    private void InitializeEventHandlers()
    {
        enumComboBoxDynamicMapType.SelectionChanged += EnumComboBoxDynamicMapType_SelectedIndexChanged;
        expressionBoxConditionExpression.ExpressionChanged += ExpressionBoxConditionExpression_ExpressionChanged;
        expressionBoxTargetFieldNameExpression.ExpressionChanged += ExpressionBoxTargetFieldNameExpression_ExpressionChanged;

        groupBoxConditionExpression.SizeChanged += groupBoxConditionExpressionOnSizeChanged;
        groupBoxTargetFieldNameExpression.SizeChanged += groupBoxTargetFieldNameExpressionOnSizeChanged;
    }

    /// <summary>
    /// Keeps the rule editor 150 high and 220 narrower than its group box, so a box 600 wide gives
    /// a width of 380.
    /// </summary>
    private void groupBoxTargetFieldNameExpressionOnSizeChanged(object sender, global::System.Windows.SizeChangedEventArgs e)
    {
        expressionBoxTargetFieldNameExpression.SetRuleEditorHeightandWidth(150, groupBoxTargetFieldNameExpression.ActualWidth - 220);
    }

    private void groupBoxConditionExpressionOnSizeChanged(object sender, global::System.Windows.SizeChangedEventArgs e)
    {
        expressionBoxConditionExpression.SetRuleEditorHeightandWidth(150, groupBoxConditionExpression.ActualWidth - 220);
    }

    /// <summary>
    /// Every handler below reads and writes the object through this cast of CurrentInstance.
    /// </summary>
    private DynamicMapProperties DynamicMapProperties => CurrentInstance as DynamicMapProperties;

    /// <summary>
    /// The target-field-name box is stored in EndConditionExpression, while the condition box is
    /// stored in StartConditionExpression.
    /// </summary>
    private void ExpressionBoxTargetFieldNameExpression_ExpressionChanged(object sender, global::System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }
        DynamicMapProperties.EndConditionExpression = expressionBoxTargetFieldNameExpression.Text;
    }

    private void ExpressionBoxConditionExpression_ExpressionChanged(object sender, global::System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        DynamicMapProperties.StartConditionExpression = expressionBoxConditionExpression.Text;
    }

    /// <summary>
    /// Stores the new type first so that EnableDisableControls reads the updated value.
    /// </summary>
    private void EnumComboBoxDynamicMapType_SelectedIndexChanged(object sender, global::System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        DynamicMapProperties.DynamicMapType = (DynamicMapType)enumComboBoxDynamicMapType.CurrentEnumValue;
        EnableDisableControls();
    }

    /// <summary>
    /// For any other type, the stored expressions are kept but cannot be edited.
    /// </summary>
    private void EnableDisableControls()
    {
        expressionBoxConditionExpression.IsEnabled = DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional;
        expressionBoxTargetFieldNameExpression.IsEnabled = DynamicMapProperties.DynamicMapType == DynamicMapType.Conditional;
    }

    /// <summary>
    /// The flag guards against re-entry and silences the change handlers while the controls are
    /// filled. Without it, each assignment here would be written straight back into the object.
    /// Each box gets its own new design-time interpreter and expects a bool result.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();

        if (_ModifiedByRefresh)
        {
            return;
        }
        _ModifiedByRefresh = true;

        enumComboBoxDynamicMapType.EnumType = typeof(DynamicMapType);
        enumComboBoxDynamicMapType.CurrentEnumValue = DynamicMapProperties.DynamicMapType;

        expressionBoxConditionExpression.Text = DynamicMapProperties.StartConditionExpression;
        expressionBoxConditionExpression.ReturnType = typeof(bool);

        expressionBoxConditionExpression.Interpreter = DynamicLayoutProcessorImp.CreateDesignTimeInterpreter();

        expressionBoxTargetFieldNameExpression.Text = DynamicMapProperties.EndConditionExpression;
        expressionBoxTargetFieldNameExpression.ReturnType = typeof(bool);

        expressionBoxTargetFieldNameExpression.Interpreter = DynamicLayoutProcessorImp.CreateDesignTimeInterpreter();

        EnableDisableControls();
        _ModifiedByRefresh = false;

    }

    /// <summary>
    /// True only while RefreshView is filling the controls.
    /// </summary>
    private bool _ModifiedByRefresh;
}
