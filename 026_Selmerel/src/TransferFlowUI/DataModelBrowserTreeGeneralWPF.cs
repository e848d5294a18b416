/*
 * Presents the model-browser tree with maps turned off from construction, and exposes the base
 * class's current document cast to DataModelDocument.
 */
using Selmerel.Transfer;
using Selmerel.TransferControls;

namespace Selmerel.TransferFlowUI
{
    public class DataModelBrowserTreeGeneralWPF : ModelBrowserBaseTreeWPF
    {           
        public DataModelDocument CurrentDataModelDocument => (DataModelDocument)base.CurrentDataModelDocument;

        public DataModelBrowserTreeGeneralWPF()
        {                         
            MapsEnabled = false;    
        }                           
    }                               
}
