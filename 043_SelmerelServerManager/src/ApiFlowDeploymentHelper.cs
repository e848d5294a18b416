/*
 * Checks that a REST API flow names a resource, and shows a localized validation box when it does
 * not and the caller allows it.
 */
using System.Linq;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager;

public class ApiFlowDeploymentHelper
{
    /// <summary>
    /// Returns true when the check fails: there is no REST request action, or its Resource is null
    /// or empty. False means a resource is present.
    /// </summary>
    public static bool VerifyResource(RDataflowDocument document, bool raiseValidation = true)
    {
        var resource = (document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest)
            ?.ItemData as DataflowItemDataRestRequest)?.Resource;

        if (string.IsNullOrEmpty(resource))
        {
            RaiseValidation(raiseValidation);
            return true;
        }

        return false;
    }

    private static void RaiseValidation(bool canRaise)
    {
        if (!canRaise) return;

        InfoBoxWPF.ShowValidation(string.Format(Messages.PleaseProvideAFieldValue.Text, Strings.Resource));
    }
}
