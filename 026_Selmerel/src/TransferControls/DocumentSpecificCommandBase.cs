/*
 * Base for commands tied to one flow document type; CreateFlowDocumentInstance builds the
 * subclass-named type by reflection and assigns the current user to it.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public abstract class DocumentSpecificCommandBase : FlowCommandBase
{
    protected abstract Type FlowDocumentType { get; }

    protected FlowDocument CreateFlowDocumentInstance()
    {
        var document = (FlowDocument)Activator.CreateInstance(FlowDocumentType);
        if (document != null)
        {
            document.UserInfo = UserInfo.CurrentUser;
        }

        return document;
    }
}
