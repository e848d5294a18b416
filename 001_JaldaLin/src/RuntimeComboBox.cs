/*
 * Combo box of runtime choices, 1 to 20 plus the special keys -1 and -2. Each choice is labelled
 * by Runtime.GetString and drawn as a centred label.
 */
namespace JaldaLin;

public class RuntimeComboBox : TextComboBox<int>
{
    public RuntimeComboBox(bool withNotSet = false)
    {
        AutomationId = "runtime_combobox";
        // Keys -2 and -1 come before 1 to 20, and there is no entry for 0.
        Data = new Dictionary<int, string>
        {
            [-2] = Runtime.GetString(-2),
            [-1] = Runtime.GetString(-1),
            [01] = Runtime.GetString(01),
            [02] = Runtime.GetString(02),
            [03] = Runtime.GetString(03),
            [04] = Runtime.GetString(04),
            [05] = Runtime.GetString(05),
            [06] = Runtime.GetString(06),
            [07] = Runtime.GetString(07),
            [08] = Runtime.GetString(08),
            [09] = Runtime.GetString(09),
            [10] = Runtime.GetString(10),
            [11] = Runtime.GetString(11),
            [12] = Runtime.GetString(12),
            [13] = Runtime.GetString(13),
            [14] = Runtime.GetString(14),
            [15] = Runtime.GetString(15),
            [16] = Runtime.GetString(16),
            [17] = Runtime.GetString(17),
            [18] = Runtime.GetString(18),
            [19] = Runtime.GetString(19),
            [20] = Runtime.GetString(20)
        };

        // -2 is kept only when the caller passes withNotSet, so by default the list starts at -1.
        if (!withNotSet)
        {
            Data.Remove(-2);
        }
    }

    /// <summary>
    /// Each entry is drawn as a TextComboBoxLabel with centred text and the combo box's Color as
    /// its background.
    /// </summary>
    protected override Label GetView()
    {
        return new TextComboBoxLabel
        {
            BackgroundColor = Color,
            HorizontalTextAlignment = TextAlignment.Center
        };
    }

    /// <summary>
    /// The label shows the dictionary string unchanged.
    /// </summary>
    protected override void UpdateView(Label view, string viewModel)
    {
        view.Text = viewModel;
    }
}
