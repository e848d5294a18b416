/*
 * A command that opens the file of the document named in ItemPath, found relative to the open
 * project's folder. If the opened view supports ISupportsGoToItem and the path is not in Document
 * mode, it then moves to the item inside that view.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class LineageImpactBrowserCommandGoToItem : LineageImpactBrowserCommandBase
    {
        public LineageImpactBrowserCommandGoToItem()
        {
            Descriptor = Commands.LineageDiagramCommandGoToItem;
            ToolbarImage = MenuImage = null;
        }

        protected override void Perform()
        {
            LineagePath path = new LineagePath(ItemPath);
            var view = IdeManager.Instance.CreateFileDocumentAndOpen(GetFilePath(path.DocumentName), JaldaLinContext.Client.DataViewer.GetFileContext());

            if (view == null || !(view is ISupportsGoToItem) || path.Mode == LineageMode.Document)
                return;

            // The path is rebuilt without its document name, keeping only the action and element
            // names, so the opened view gets the item path inside that document.
            path = new LineagePath(null, path.ActionName, path.ElementName, false);
            (view as ISupportsGoToItem).GoToItem(path.ItemPath);
        }

        string GetFilePath(string documentName)
        {
            return FilePath.Combine(FilePath.GetDirectoryName(JaldaLinContext.Client.DataViewer.CurrentlyOpenProject), documentName);
        }
    }
}
