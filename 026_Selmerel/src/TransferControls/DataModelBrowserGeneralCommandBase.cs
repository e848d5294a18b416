/*
 * Gives browser commands the current view's flow document as a DataModelDocument, or null
 * otherwise.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls;

public abstract class DataModelBrowserGeneralCommandBase : DataModelBrowserCommandBase
{
    public DataModelDocument DataModelDocument => DataModelView?.DataModelDiagramDocument?.FlowDocument as DataModelDocument;
}
