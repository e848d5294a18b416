/*
 * Root node of the data model tree, labelled with the document name passed through
 * FilePath.GetFileName.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferFlowUI
{
    public class TopNode : BaseNode
    {
        public TopNode(string docName) : base(FilePath.GetFileName(docName))
        {
            AssignImages();
        }

        public override void AssignImages()
        {
            // Uses a localized string as the image key, not a literal.
            ImageKey = Strings.DataModel;
        }
    }
}
