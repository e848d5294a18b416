/*
 * Toolbar command that expands the lineage diagram to a chosen depth through a combo box offering
 * 1 to 5 and All. Picking an entry sets ExpandLevel and runs Perform. Each read of Enabled pushes
 * the document's current expanded level back into the combo, and a flag keeps that programmatic
 * write from triggering an expand. The combo class takes its enabled state from the command it
 * wraps.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.WrapperContainers.Commands;
using System;


namespace Selmerel.TransferControls;

internal class LineageDiagramCollapseAtLevel : LineageCommandBase
{
    private const string DefaultLevel = "";
    private readonly LineageDiagramCollapseAtLevelCombo _ComboBox;
    /// <summary>
    /// 0 stands for All; any other value is the depth picked or typed in the combo.
    /// </summary>
    int ExpandLevel = 0;
    private static string All = Localization.Localizable.Strings.All;

    public LineageDiagramCollapseAtLevel () : base ()
    {
        Descriptor = Selmerel.Localization.Localizable.Commands.LineageDiagramCollapseAtLevel;
        // Starts on All, which the combo adds as its last entry.
        _ComboBox = new LineageDiagramCollapseAtLevelCombo(this) { ControlValue = All };
        _ComboBox.SelectedIndex = _ComboBox.Items.Count - 1;
        _ComboBox.ControlValueChanged += _ComboBox_ControlValueChanged;
    }

    public LineageDiagramCollapseAtLevelCombo ComboBox
    {
        get
        {
            return _ComboBox;
        }
    }

    public override bool Enabled
    {
        get
        {
            try
            {
                if (DiagramView == null)
                {
                    return false;
                }

                // Reading Enabled syncs the combo to the document's expanded level; any exception,
                // such as a missing view or document, makes the command disabled.
                SetComboValue(LineageView.LineageDocument.ExpandedLevel);
                return base.Enabled;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Set while SetComboValue writes the combo, so the change handler ignores that write.
    /// </summary>
    private bool _ChangedProgrammatically;
    private void _ComboBox_ControlValueChanged(object? sender, EventArgs e)
    {
        if (_ChangedProgrammatically)
        {
            return;
        }

        var comboBox = (ISelmerelBarComboBoxCommand)sender;
        if (string.IsNullOrEmpty(comboBox.ControlValue))
        {
            comboBox.ControlValue = DefaultLevel;
        }
        else if (comboBox.ControlValue == All)
        {
            // All maps to level 0.
            ExpandLevel = 0;
        }
        else
        {
            // int.TryParse writes 0 to the out variable on failure, so text such as 'x' gives
            // ExpandLevel 0, which is handled as All; '3' gives 3.
            var expandLevel = ExpandLevel;
            _ = int.TryParse(comboBox.ControlValue, out expandLevel);
            ExpandLevel = expandLevel;
        }

        Perform();
    }

    private void SetComboValue(int depth)
    {
        // Depth 0 or below shows All; for example, depth 2 shows '2'.
        var depthString = depth > 0 ? depth.ToString() : All;
        if (depthString != ComboBox.ControlValue)
        {
            // The combo is written only when its text differs; exceptions from the write are
            // swallowed, and the flag is cleared in finally in every case.
            try
            {
                _ChangedProgrammatically = true;
                ComboBox.ControlValue = depthString;
            }
            catch (Exception)
            {
            }
            finally
            {
                _ChangedProgrammatically = false;
            }
        }
    }

    protected override void Perform()
    {
        // Level 0 first expands everything; ExpandToLevel then runs with the chosen level in every
        // case.
        if (ExpandLevel == 0)
        {
            LineageView.ExpandAll();
        }
        LineageView.ExpandToLevel(ExpandLevel);
    }
}

/// <summary>
/// Combo box on the Diagram toolbar, with the show-lineage-at-depth caption, that wraps a command.
/// </summary>
public class LineageDiagramCollapseAtLevelCombo : UiBarComboBoxCommand, IToolBarButton
{
    private ICommand _Command;
    private static string ShowLineageAtDepth = Localization.Localizable.Strings.ShowLineageAtDepth;

    public LineageDiagramCollapseAtLevelCombo(ICommand command) : base("Diagram", "LineageOutline", ShowLineageAtDepth, -1)
    {
        _Command = command;

        FillItems();
        Width = 50;
        ControlValue = Localization.Localizable.Strings.All;
        Style = Selmerel.UserInterface.Enums.SelmerelBarComboBoxCommandStyle.Normal;
    }

    ICommand IToolBarButton.Command
    {
        get
        {
            return _Command;
        }

        set
        {
            _Command = value;
        }
    }

    void IToolBarButton.SetEnabled()
    {
        // Enabled mirrors the wrapped command's IsAllowed.
        Enabled = _Command.IsAllowed;
    }

    void IToolBarButton.SetChecked()
    {
    }

    private void FillItems()
    {
        // Fixed choices 1 to 5 plus the localized All; All is selected as the last entry.
        string[] items = { "1", "2", "3", "4", "5", Localization.Localizable.Strings.All };

        Items.AddRange(items);
        SelectedIndex = Items.Count - 1;
    }

    public void Clean()
    {
    }
}
