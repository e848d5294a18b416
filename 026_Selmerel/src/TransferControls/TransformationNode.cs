/*
 * Browser node for one flow transformation, with an icon taken from its action template.
 * Transformations that share a template share one entry in the image list. A rename is applied to
 * the transformation and then to its list, and Name changes only on success.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class TransformationNode : BaseNode
    {
        private FlowDocumentActionList TransformationList { get; set; }

        public FlowDocumentItemAction Transformation { get; set; }

        public TransformationNode(FlowDocumentItemAction transformation, FlowDocumentActionList transformationList, ImageList imageList) : base(transformation.Name)
        {
            Transformation = transformation;
            TransformationList = transformationList;
            
            // The image is keyed by template name and added only if missing, so each template's
            // icon enters the shared image list once, however many nodes use it.
            if (!imageList.Images.ContainsKey(Transformation.ActionTemplate.Name))
            {
                imageList.Images.Add(Transformation.ActionTemplate.Name, WinFormsIconManager.ToImage(Transformation.ActionTemplate.Image));
            }

            // The node's key matches the key used above, so the icon is found even when an earlier
            // node registered it.
            ImageKey = SelectedImageKey = Transformation.ActionTemplate.Name;
            Renamable = true;
        }

        public override void HandleAfterEdit(NodeLabelEditEventArgs e)
        {
            if (e.CancelEdit || e.Label == null)
            {
                Text = Name;
                return;
            }

            try
            {
                Transformation.Name = e.Label;
                // Assigns through the list's indexer with the pre-edit Text as key.
                TransformationList[Text] = Transformation;
                Name = e.Label;
            }
            catch (TransferException ex)
            {
                // On failure the edit is cancelled and the transformation's name is restored from
                // Name, the last accepted label.
                e.CancelEdit = true;
                Transformation.Name = Name;
                InfoBox.ShowError(ex);
            }
        }
    }

}
