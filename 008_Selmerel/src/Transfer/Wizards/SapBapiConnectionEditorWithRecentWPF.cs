using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// SAP BAPI connection editor for an item that may use a shared ERP connection; the page reads
    /// the sharing choice through CurrentInstance.
    /// </summary>
    public class SapBapiConnectionEditorWithRecentWPF : SapBapiConnectionEditorWPF
    {
        public IContainsReferenceToAction CurrentInstance => Action as IContainsReferenceToAction;
    }
}
