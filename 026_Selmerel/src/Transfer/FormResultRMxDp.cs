/*
 * Shows a modal prompt that asks the user to add the report model to a new or an existing project,
 * and returns the choice recorded by the form. The texts pass through OkCancelCustomOptions into
 * the form's properties. Note that "Open Project" is the OK text and "Create New Project" is the
 * cancel text.
 */
using Selmerel.IDE;
using System.Windows;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer;

/// <summary>
/// Class <c>FormResultRMxDp</c> Responsible for performing actions after click on options
/// </summary>
public class FormResultRMxDp : IReturnDialogBoxResults
{
    public MessageBoxResult GetDialogBoxResult()
    {
        
        var optionSettings = new OkCancelCustomOptions
        {
            Message = "To start the Data Preparation process, you will need to add the report model to a new or an existing project.",
            Caption = "Continue to next step",
            CustomButtonText = "Cancel",
            OkButtonText = "Open Project",
            CancelButtonText = "Create New Project"
        };

        var projectInformation = new FormShowInfoRMxDpProjectToContinueWPF
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen,
            ProjectMessageText = optionSettings.Message,
            Title = optionSettings.Caption,
            CloseButtonText = optionSettings.CustomButtonText,
            OpenProjectButtonText = optionSettings.OkButtonText,
            NewProjectButtonText = optionSettings.CancelButtonText
        };

        // ShowDialog blocks until the form closes. The result comes from the form's
        // MessageBoxResult, not from ShowDialog's return value.
        projectInformation.ShowDialog();

        return projectInformation.MessageBoxResult;
    }
}
