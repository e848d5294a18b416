/*
 * A source editor that uses WebServiceEditorControl unchanged and adds no members.
 */
namespace Selmerel.TransferControls
{
    public class WebServiceSourceEditorControl : WebServiceEditorControl
    {
    }
}
