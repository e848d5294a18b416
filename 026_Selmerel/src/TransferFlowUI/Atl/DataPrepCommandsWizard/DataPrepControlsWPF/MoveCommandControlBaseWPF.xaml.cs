/*
 * Edits a move-column command. NameComboBox picks the column to move, PositionComboBox picks the
 * kind of move, and a child control below them supplies an index or a reference column when that
 * kind of move needs one. UpdateBaseControl must be called first: it stores the
 * MovePropertiesBase, fills both combos and builds the child control. Until then the handlers do
 * nothing and CurrentMoveCommand returns null. The combos and child controls all read and write
 * that one shared MovePropertiesBase, and the command is rebuilt from its SelectedField, Position,
 * Index and SelectedReferenceColumn on every read.
 */
using Selmerel.Parsers.Atl;
using Selmerel.BaseControls;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Visualization;
using Selmerel.WindowsControls;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class MoveCommandControlBaseWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Builds a fresh command on each read rather than caching one, so it always reflects the
    /// current shared properties. Returns null when no properties are set or when the built command
    /// has no column.
    /// </summary>
    public AtlMoveColumn CurrentMoveCommand
    {
        get
        {
            if (_movePropertiesBase == null)
            {
                return null;
            }

            var moveCommand = GetUpdatedMoveCommand();
            var column = moveCommand.Column.Column;
            return column != null
                ? moveCommand
                : null;
        }
    }

    /// <summary>
    /// True while UpdateBaseControl fills the combos. Setting their values raises SelectionChanged,
    /// and without this flag the handlers would rebuild the child control and validate partway
    /// through a refresh.
    /// </summary>
    private bool _modifiedByRefresh;
    private DataPrepMove.MovePropertiesBase _movePropertiesBase;

    public MoveCommandControlBaseWPF()
    {
        InitializeComponent();

        NameComboBox.SelectionChanged += NameComboBoxOnSelectedValueChanged;
        PositionComboBox.SelectionChanged += PositionComboBoxOnSelectedValueChanged;
    }

    /// <summary>
    /// The order matters: the flag is raised before the combos are set and lowered only after the
    /// child control is built, so neither selection handler reacts to this refresh.
    /// </summary>
    public void UpdateBaseControl(DataPrepMove.MovePropertiesBase movePropertiesBase, AtlMoveKeyBase command)
    {
        _modifiedByRefresh = true;
        _movePropertiesBase = movePropertiesBase;
        UpdateNameComboBox(movePropertiesBase);
        UpdatePositionComboBox(movePropertiesBase);
        AddControl(command, _movePropertiesBase);
        _modifiedByRefresh = false;
    }

    /// <summary>
    /// Clears the panel, so at most one child control is shown. The child gets the same
    /// MovePropertiesBase, which lets its edits reach GetAtlCommandName.
    /// </summary>
    private void BuildControl(MoveReferenceControlWPF control, DataPrepMove.MovePropertiesBase movePropertiesBase)
    {
        MoveControlPanel.Children.Clear();
        control.BuildInfo(movePropertiesBase);
        MoveControlPanel.Visibility = Visibility.Visible;
        control.Width = MoveColumnGroupBox.Width;
        control.Height = 25;
        MoveControlPanel.Children.Add(control);
    }

    private void BuildControl(MoveIndexControlWPF control, DataPrepMove.MovePropertiesBase movePropertiesBase)
    {
        MoveControlPanel.Children.Clear();
        control.BuildInfo(movePropertiesBase);
        MoveControlPanel.Visibility = Visibility.Visible;
        control.Width = MoveColumnGroupBox.Width;
        control.Height = 25;
        MoveControlPanel.Children.Add(control);
    }

    /// <summary>
    /// Writes the new Position into the shared properties, then swaps the child control to match
    /// the new kind of move.
    /// </summary>
    private void PositionComboBoxOnSelectedValueChanged(object sender, EventArgs e)
    {
        if (_modifiedByRefresh) return;
        if (_movePropertiesBase == null) return;
        var commandName = (MoveCommandTypes)PositionComboBox.CurrentEnumValue;
        var command = GetAtlCommandName(commandName);
        if (command == null) return;
        _movePropertiesBase.Position = commandName;
        AddControl(command, _movePropertiesBase);
    }

    private void NameComboBoxOnSelectedValueChanged(object sender, EventArgs e)
    {
        if (_modifiedByRefresh) return;
        if (_movePropertiesBase == null) return;
        // Every column whose token equals the selected text becomes SelectedField, so with
        // duplicate names the last match wins. With no match, the previous SelectedField is kept.
        foreach (var column in _movePropertiesBase.FieldsList.Where(column => column.Name.Token == (string)NameComboBox.SelectedItem))
        {
            _movePropertiesBase.SelectedField = column;
        }

        ValidateNameComboBox();
    }

    /// <summary>
    /// Maps a move kind to its command for SelectedField. Displacement and index kinds wrap Index
    /// as an integer constant, using 0 when it is missing. The before and after kinds use
    /// SelectedReferenceColumn, or a new AtlColumn built from string.Empty when none is selected.
    /// Any unlisted kind falls back to a move to the start.
    /// </summary>
    private AtlMoveKeyBase GetAtlCommandName(MoveCommandTypes commandName)
    {
        if (_movePropertiesBase == null) return null;
        AtlMoveKeyBase atlCommand;
        switch (commandName)
        {
            case MoveCommandTypes.Start:
                atlCommand = new AtlMoveToStart(_movePropertiesBase.SelectedField);
                break;
            case MoveCommandTypes.End:
                atlCommand = new AtlMoveToEnd(_movePropertiesBase.SelectedField);
                break;
            case MoveCommandTypes.RightDisplacement:
                atlCommand = new AtlMoveToRight(_movePropertiesBase.SelectedField, new AeConstant(_movePropertiesBase?.Index ?? 0, DataType.Integer, false));
                break;
            case MoveCommandTypes.LeftDisplacement:
                atlCommand = new AtlMoveToLeft(_movePropertiesBase.SelectedField, new AeConstant(_movePropertiesBase?.Index ?? 0, DataType.Integer, false));
                break;
            case MoveCommandTypes.Index:
                atlCommand = new AtlMoveToSpecifiedIndex(_movePropertiesBase.SelectedField, new AeConstant(_movePropertiesBase?.Index ?? 0, DataType.Integer, false));
                break;
            case MoveCommandTypes.MoveBefore:
                atlCommand = new AtlMoveBeforeColumn(_movePropertiesBase.SelectedField, _movePropertiesBase?.SelectedReferenceColumn ?? new AtlColumn(string.Empty));
                break;
            case MoveCommandTypes.MoveAfter:
                atlCommand = new AtlMoveAfterColumn(_movePropertiesBase.SelectedField, _movePropertiesBase?.SelectedReferenceColumn ?? new AtlColumn(string.Empty));
                break;
            default:
                atlCommand = new AtlMoveToStart(_movePropertiesBase.SelectedField);
                break;
        }

        return atlCommand;
    }

    private AtlMoveColumn GetUpdatedMoveCommand()
    {
        return new AtlMoveColumn(GetAtlCommandName(_movePropertiesBase.Position));
    }

    /// <summary>
    /// Right, left and index moves get a numeric index control. Before and after moves get a
    /// reference-column control. Start and end moves need no extra input, so the panel is emptied
    /// and collapsed.
    /// </summary>
    private void AddControl(AtlMoveKeyBase command, DataPrepMove.MovePropertiesBase movePropertiesBase)
    {
        if (command is AtlMoveToRight || command is AtlMoveToLeft || command is AtlMoveToSpecifiedIndex)
        {
            BuildControl(new MoveIndexControlWPF(), movePropertiesBase);
        }
        else if (command is AtlMoveAfterColumn || command is AtlMoveBeforeColumn)
        {
            BuildControl(new MoveReferenceControlWPF(), movePropertiesBase);
        }
        else
        {
            MoveControlPanel.Children.Clear();
            MoveControlPanel.Visibility = Visibility.Collapsed;
        }
    }

    private void UpdatePositionComboBox(DataPrepMove.MovePropertiesBase movePropertiesBase)
    {
        PositionComboBox.EnumType = typeof(MoveCommandTypes);
        PositionComboBox.CurrentEnumValue = movePropertiesBase.Position;
    }

    private void UpdateNameComboBox(DataPrepMove.MovePropertiesBase movePropertiesBase)
    {
        NameComboBox.Items.Clear();
        foreach (var column in GetColumnsName(movePropertiesBase.FieldsList))
        {
            NameComboBox.Items.Add(column);
        }
        NameComboBox.SelectedItem = movePropertiesBase.SelectedField?.Name.Token;
    }

    /// <summary>
    /// Returns null when the panel is empty or when its first child is not an editor control.
    /// </summary>
    private BaseDataFlowItemEditorControlWPF GetMoveControlPanelChildControl()
    {
        if (MoveControlPanel.Children.Count == 0)
        {
            return null;
        }

        return MoveControlPanel.Children[0] as BaseDataFlowItemEditorControlWPF;
    }

    private static object[] GetColumnsName(System.Collections.Generic.List<AtlColumn> columns)
    {
        return columns.Select(column => (object)column.Name.Token).ToArray();
    }

    /// <summary>
    /// Both checks run before the results are combined, so the name and reference error providers
    /// each update on every call. The reference check runs only when a reference control is shown.
    /// </summary>
    public bool ValidateAllRequiredControls()
    {
        bool isNameValidated = ValidateNameComboBox();
        var isReferenceNameValidated = true;
        if (GetMoveControlPanelChildControl() is MoveReferenceControlWPF referenceControl)
        {
            // The reference control is given the name of the column being moved, not the reference
            // column.
            var referenceName = (string)NameComboBox.SelectedItem;
            isReferenceNameValidated = referenceControl.ValidateReferenceComboBox(referenceName);
        }
        return isNameValidated && isReferenceNameValidated;
    }

    /// <summary>
    /// Method to validate the Name combo box
    /// </summary>
    private bool ValidateNameComboBox()
    {
        var message = Localization.Localizable.Messages.ErrorColumnNameRequired.Text;
        return DataPrepValidations.ValidateComboBoxSelection(NameComboBox, NameErrorProvider, message);
    }

    /// <summary>
    /// Clears errors of error providers
    /// </summary>
    public void OnCancelChanges()
    {
        NameErrorProvider.ClearError();
    }

    /// <summary>
    /// EnumDescription supplies the display text that PositionComboBox shows for multi-word values.
    /// </summary>
    public enum MoveCommandTypes
    {
        Start,
        End,
        [EnumDescription("Right Displacement")] RightDisplacement,
        [EnumDescription("Left Displacement")] LeftDisplacement,
        Index,
        [EnumDescription("Move Before")] MoveBefore,
        [EnumDescription("Move After")] MoveAfter
    }
}
