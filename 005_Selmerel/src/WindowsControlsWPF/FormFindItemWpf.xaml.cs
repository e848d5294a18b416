/*
 * A modal find dialog built on an OK/Cancel form: the caller sets ItemList to fill an editable
 * combo box, and Result returns the selected entry's text. On load it focuses the combo's inner
 * text box and opens the drop-down on every keystroke. Its screen position is stored in the user
 * context when it closes and restored when the next instance is constructed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControlsWPF;

/// <summary>
/// Interaction logic for FormFindItemWpf.xaml
/// </summary>
public partial class FormFindItemWpf : OKCancelDialogFormWPF
{
    /// <summary>
    /// The keys for the saved left and top coordinates in the user context; OnClosing writes them
    /// and RestorePosition reads them.
    /// </summary>
    private const string DefaultXPositioinTag = "FormFindItemXPositionTag";

    private const string DefaultYPositioinTag = "FormFindItemYPositionTag";

    private List<string> itemList;

    /// <summary>
    /// Textbox that is present in combobox.
    /// This is needed to focus the textbox when opening
    /// the find window.
    /// </summary>
    private TextBox textBox => comboBox1.Template.FindName("PART_EditableTextBox", comboBox1) as TextBox;

    public FormFindItemWpf()
    {
        InitializeComponent();
        // Runs in the constructor, before the window is shown, so the chosen WindowStartupLocation
        // takes effect.
        RestorePosition();
        comboBox1.IsEditable = true;

        Loaded += FormFindItemWpf_Loaded;
        Unloaded += FormFindItemWpf_Unloaded;
        Closing += OnClosing;
    }

    private void FormFindItemWpf_Loaded(object sender, RoutedEventArgs e)
    {
        // The template part is looked up here because the combo's template has been applied by the
        // time Loaded fires.
        textBox.TextChanged += TextBox_TextChanged;
        textBox.Focus();
    }

    private void FormFindItemWpf_Unloaded(object sender, RoutedEventArgs e)
    {
        textBox.TextChanged -= TextBox_TextChanged;
    }

    /// <summary>
    /// Opens the dropdown box after typing is done.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        comboBox1.IsDropDownOpen = true;
    }

    /// <summary>
    /// Null when nothing is selected, including when typed text matches no entry.
    /// </summary>
    public string Result { get => comboBox1?.SelectedItem?.ToString(); }

    public List<string> ItemList
    {
        get => itemList;
        set
        {
            itemList = value;
            // A null list leaves the existing combo contents as they were.
            if (itemList != null)
            {
                PopulateCombo();
            }
        }
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        labelFind.Content = Localizable.Controls.FormFindItem_LabelFind;
        Title = Localizable.Controls.FormFindItem_FormFind;
    }

    public void PopulateCombo()
    {
        // Items has to be empty before ItemsSource is set, because WPF rejects an ItemsSource
        // while Items holds entries directly.
        comboBox1.Items.Clear();
        comboBox1.ItemsSource = itemList;
    }

    private void OnClosing(object sender, CancelEventArgs e)
    {
        // save the position
        JaldaLinContext.Client.UserContext.DepositDefault(DefaultXPositioinTag, this.Left.ToString(CultureInfo.InvariantCulture));
        // Invariant culture keeps the saved numbers readable whatever the user's locale is.
        JaldaLinContext.Client.UserContext.DepositDefault(DefaultYPositioinTag, this.Top.ToString(CultureInfo.InvariantCulture));
    }

    private void RestorePosition()
    {
        // try to retrieve the previous position
        if (int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultXPositioinTag), out var xPosition) && int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultYPositioinTag), out var yPosition))
        {
            // position the form based on the previous visit
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left                  = xPosition;
            this.Top                   = yPosition;
        }
        else
        {
            // center form on the screen
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }
    }
}
