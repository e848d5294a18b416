/*
 * Tree node for a transformation action that shows its template's image and allows in-place
 * renaming of the action.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class TransformationNode : BaseNode
    {
        FlowDocumentActionList TransformationList { get; set; }
        public FlowDocumentItemAction Transformation { get; set; }

        public TransformationNode(FlowDocumentItemAction transformation, FlowDocumentActionList transformationList,
            ImageListWPF imageList) : base(transformation.Name)
        {
            Transformation = transformation;
            TransformationList = transformationList;

            // The template image is added to the shared image list once per template name, so
            // nodes of the same template reuse one entry keyed by that name.
            if (!imageList.Images.ContainsKey(Transformation.ActionTemplate.Name))
                imageList.Images.Add(Transformation.ActionTemplate.Name, Transformation.ActionTemplate.Image);
            ImageKey = Transformation.ActionTemplate.Name;

            Renamable = true;
        }

        /// <summary>
        /// Cancel or a null label only restores the header from Name. Otherwise the action's
        /// current name is saved, the new name is applied, and the action is written to the list
        /// under the node's Text key before Name changes. On TransferException the saved name is
        /// put back, the edit is cancelled and the error is shown.
        /// </summary>
        public override void HandleAfterEdit(RenameNodeEventArgs e)
        {
            if (e.CancelEdit ||
                e.Label == null)
            {
                HeaderText = Name;
                return;
            }

            string oldName = Transformation.Name;
            try
            {
                Transformation.Name = e.Label;
                TransformationList[Text] = Transformation;
                Name = e.Label;
            }
            catch (TransferException exception)
            {
                Transformation.Name = oldName;
                e.CancelEdit = true;
                InfoBoxWPF.ShowError(exception);
            }
        }
    }
}
