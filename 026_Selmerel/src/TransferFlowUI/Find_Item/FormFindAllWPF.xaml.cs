/*
 * Find-all dialog that gathers search text and options into a FindProperties object supplied by
 * the caller, then opens the results window and closes. The constructor restores the saved window
 * position, fills the mode combo from the FindModes enum, and sets the mode to EntireProject.
 * Control handlers are attached on Loaded and detached on Unloaded. Each option handler writes
 * directly into the shared FindProperties as the user changes it. The find button is enabled only
 * while the search text is non-empty. Clicking it and pressing Enter both run the same
 * show-results-and-close path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI.Find_Item;

/// <summary>
/// Interaction logic for FormFindAllWPF.xaml
/// </summary>
public partial class FormFindAllWPF : BaseWindowWpf
{
    /// <summary>
    /// Personalizer keys holding the saved left and top coordinates as strings.
    /// </summary>
    private const string DefaultXPositioinTag = "FormFindInFilesXPositionTag";
    private const string DefaultYPositioinTag = "FormFindInFilesYPositionTag";

    /// <summary>
    /// Shared with the caller and changed in place, so option choices reach the results window
    /// through this object.
    /// </summary>
    private FindProperties _findProperties { get; set; }

    public FormFindAllWPF(FindProperties findProperties)
    {
        _findProperties = findProperties;
        InitializeComponent();
        RestorePosition();
        PopulateCombo();

        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Sets the initial button state because the TextChanged handler is not attached yet.
        EnableDisableFindButton(string.IsNullOrEmpty(txtFindWhat.Text));

        btnFindAll.Click += btnFindAll_Click;
        txtFindWhat.TextChanged += textBox1_TextChanged;
        txtFindWhat.KeyDown += txtFindWhat_KeyDown;
        comboFindMode.SelectionChanged += comboFindMode_SelectedIndexChanged;
        checkBoxMatchWord.Click += checkBoxMatchWord_CheckedChanged;
        checkBoxMatchCase.Click += checkBoxMatchCase_CheckedChanged;

    }

    void OnUnloaded(object sender, RoutedEventArgs e)
    {
        btnFindAll.Click -= btnFindAll_Click;
        txtFindWhat.TextChanged -= textBox1_TextChanged;
        txtFindWhat.KeyDown -= txtFindWhat_KeyDown;
        comboFindMode.SelectionChanged -= comboFindMode_SelectedIndexChanged;
        checkBoxMatchWord.Click -= checkBoxMatchWord_CheckedChanged;
        checkBoxMatchCase.Click -= checkBoxMatchCase_CheckedChanged;
    }

    public void PopulateCombo()
    {
        comboFindMode.DisplayMemberPath = "Description";
        comboFindMode.SelectedValuePath = "Value";
        // Each enum value becomes an anonymous item with Description and Value. Description comes
        // from the field's EnumDescriptionAttribute or falls back to the value's name. The
        // DisplayMemberPath and SelectedValuePath strings above must match these property names.
        comboFindMode.ItemsSource = Enum.GetValues(typeof(FindModes)).Cast<Enum>().Select(value =>
                new
                {
                    Description = (Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString())
                            , typeof(EnumDescriptionAttribute)) is EnumDescriptionAttribute
                        attribute
                            ? attribute.Description
                            : value.ToString()),
                    Value = value
                })
            .ToList();
        comboFindMode.SelectedIndex = 0;
        // Set explicitly because the selection handler is only attached on Loaded, so selecting
        // index 0 here does not update _findProperties.
        _findProperties.FindMode = FindModes.EntireProject;
    }

    private void RestorePosition()
    {
        var posX = JaldaLinContext.Client.
            UserContext.Personalizer.Defaults.Retrieve(DefaultXPositioinTag);
        var posY = JaldaLinContext.Client.
            UserContext.Personalizer.Defaults.Retrieve(DefaultYPositioinTag);

        // Both coordinates must parse as integers. If either is missing or non-numeric, for
        // example "120" and "abc", the window opens centred instead.
        if (int.TryParse(posX, out int xPosition) && int.TryParse(posY, out int yPosition))
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = xPosition;
            Top = yPosition;
        }
        else
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }

    void btnFindAll_Click(object? sender, EventArgs e)
    {
        FindAllBrowserControlWPF.ShowResultWindow(txtFindWhat.Text, _findProperties);
        Close();
    }

    void textBox1_TextChanged(object? sender, EventArgs e)
    {
        EnableDisableFindButton(string.IsNullOrEmpty(txtFindWhat.Text));
    }

    /// <summary>
    /// The argument means "text is empty", so true disables the button.
    /// </summary>
    void EnableDisableFindButton(bool isEmpty)
    {
        btnFindAll.IsEnabled = !isEmpty;
    }

    void txtFindWhat_KeyDown(object? sender, KeyEventArgs keyEventArgs)
    {
        // Checking IsEnabled makes Enter do nothing while the search text is empty, matching the
        // button.
        if (btnFindAll.IsEnabled && keyEventArgs.Key == Key.Enter)
        {
            FindAllBrowserControlWPF.ShowResultWindow(txtFindWhat.Text, _findProperties);
            Close();
        }
    }

    void comboFindMode_SelectedIndexChanged(object? sender, EventArgs e)
    {
        // SelectedValue holds the boxed enum value. Its name is parsed back into FindModes, for
        // example "EntireProject" becomes FindModes.EntireProject.
        _findProperties.FindMode = (FindModes)Enum.Parse(typeof(FindModes), comboFindMode.SelectedValue.ToString() ?? string.Empty);
    }

    void checkBoxMatchCase_CheckedChanged(object? sender, EventArgs e)
    {
        // An indeterminate (null) checkbox state counts as false.
        _findProperties.IsMatchCase = checkBoxMatchCase.IsChecked.GetValueOrDefault();
    }

    void checkBoxMatchWord_CheckedChanged(object? sender, EventArgs e)
    {
        _findProperties.IsMatchWholeWord = checkBoxMatchWord.IsChecked.GetValueOrDefault();
    }

}
