using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;

using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Command to add a new view to the data model document.
    /// </summary>
    public class DataModel2AddView : DataModel2ViewCommandBase
    {
        public DataModel2AddView()
        {
            Descriptor = Localizable.Commands.DatamodelAddView;
            ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.Subflow16);
        }

        /// <summary>
        /// Create a new LayoutView and add it to the document in view facade.
        /// </summary>
        protected override void Perform()
        {
            var viewName = DataModelDocumentBase.GetNextViewName();
            var view = DataModelDocumentBase.CreateView(viewName);
            // Entries come from the browser tree when invoked there, otherwise from the diagram
            // selection; an empty selection gives an empty view.
            view.Add(ContextControl is DataModelBrowserTreeGeneralWPF ? GetSelectedViewInfosFromDataModelBrowser() : GetSelectedViewInfos());
            // The view is filled before it is added to the document.
            DataModelDocumentBase.AddView(view);
        }
    }
}
