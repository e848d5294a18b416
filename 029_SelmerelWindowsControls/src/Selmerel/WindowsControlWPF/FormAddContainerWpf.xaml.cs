/*
 * Validates the container name typed into the dialog when OK is pressed, and only then records it
 * and lets the base dialog handling run. A failed check shows a localized error tooltip and keeps
 * the dialog open.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPF;
using Selmerel.Localization;

namespace Selmerel.WindowsControlWPF;

public partial class FormAddContainerWpf : OKCancelDialogFormWPF
{
    /// <summary>
    /// Stays null until an OK click passes validation.
    /// </summary>
    public string ContainerName { get; private set; }

    public FormAddContainerWpf()
    {
        InitializeComponent();
    }

    protected override void bitmapButtonOK_Click(object sender, EventArgs e)
    {
        if (!VerifyContainerName())
        {
            return;
        }

        ContainerName = TextBoxContainerName.Text;
        base.bitmapButtonOK_Click(sender, e);
    }

    /// <summary>
    /// The checks run in a fixed order: blank, then longer than 128 characters, then character set.
    /// Only the first failure is reported, and success clears any earlier error text.
    /// </summary>
    private bool VerifyContainerName()
    {
        var containerName = TextBoxContainerName.Text;

        if (string.IsNullOrWhiteSpace(containerName))
        {
            ErrorProvider.SetToolTipErrorText(Selmerel.Localization.Localizable.Messages.ContainerNameCannotBeEmpty.Text);
            return false;
        }

        if (containerName.Length > 128)
        {
            ErrorProvider.SetToolTipErrorText(Selmerel.Localization.Localizable.Messages.ContainerNameCannotExceed128Characters.Text);
            return false;
        }

        if (ContainsInvalidCharacters(containerName))
        {
            ErrorProvider.SetToolTipErrorText(Selmerel.Localization.Localizable.Messages.ContainerNameIncludesInvalidCharacters.Text);
            return false;
        }

        ErrorProvider.SetToolTipErrorText(string.Empty);
        return true;
    }


    private bool ContainsInvalidCharacters(string input)
    {
        // Allows one or more ASCII letters, digits, underscores or hyphens, so "my-app_1" passes
        // while "my app" or "café" fails.
        var regex = new Regex("^[a-zA-Z0-9_-]+$");

        return !regex.IsMatch(input);
    }

}
