/*
 * Throws when an SSH command's stderr matches Docker's container-name-in-use message; otherwise it
 * reports the error as not handled.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Renci.SshNet;
using Selmerel.DataTransfer.Server.Components.Docker;

namespace Selmerel.DataTransfer.Server.Components.LLMSupportComponents;

public class ContainerNameConflictErrorHandler : ISshErrorHandler
{
    public bool HandleError(SshCommand command)
    {
        if (IsContainerNameConflict(command.Error))
        {
            // This throws a plain Exception carrying the localized message.
            throw new Exception(Messages.ContainerNameConflictDetectedYouNeedToRemoveOrRename.Text);
        }

        return false;
    }

    private bool IsContainerNameConflict(string errorMessage)
    {
        // The regex is built on every call. Its two capture groups are not read, because only
        // IsMatch is used.
        Regex regex = new Regex("The container name \"\"/(.*?)\"\" is already in use by container \"\"(.*?)\"\"\"");
        return regex.IsMatch(errorMessage);
    }
}
