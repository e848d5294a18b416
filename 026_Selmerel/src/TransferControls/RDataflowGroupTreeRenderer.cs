/*
 * Tree renderer for REST dataflow items that sets node icons on the base display text. Parameter
 * and header elements get an image matching the parameter type of the same-named field in the
 * item's parameters. Known complex nodes such as Body, Parameters, Output, Input, ResponseInfo,
 * RequestInfo and User get fixed images. The REST item data is stored on each
 * GetRestObjectDisplayText call and read by the parameter lookup during that call.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.WindowsControls;


namespace Selmerel.TransferControls
{
    internal class RDataflowGroupTreeRenderer : TreeRenderer
    {
        /// <summary>
        /// Overwritten on every GetRestObjectDisplayText call. HandleRestParams reads it, so that
        /// helper is only reached after it has been assigned and found non-null.
        /// </summary>
        private IRestProperties _RestItemData;

        public RDataflowGroupTreeRenderer(IFlowItemData itemData)
        {
        }

        /// <summary>
        /// Keeps the base text and may change only its image, and only when item data is present
        /// and the rule is Parameters or Headers.
        /// </summary>
        public override DisplayText GetRestObjectDisplayText(IMetaObject ruleMeta, IMetaElement element, IRestProperties itemData)
        {
            _RestItemData = itemData;
            var displayObject = base.GetRestObjectDisplayText(ruleMeta, element, itemData);

            if (_RestItemData == null)
                return displayObject;

            if (!IsParameter(ruleMeta.Name))
                return displayObject;

            return HandleRestParams(displayObject, element);
        }

        /// <summary>
        /// Exact, case-sensitive match on the two rule names.
        /// </summary>
        private bool IsParameter(string elemntName)
        {
           return elemntName == "Parameters" || elemntName == "Headers";
        }


        private DisplayText HandleRestParams(DisplayText displayObject, IMetaElement element)
        {
            var name = element.Name;
            // Looks up the element name among the item's Parameters record fields, header elements
            // included. If no field has that name, the base image stays.
            var paramField = _RestItemData.Parameters.Fields.OfType<RecordField>()
                .FirstOrDefault(x => x.Name == name);

            if (paramField != null)
            {
                displayObject.Image = TreeImageManager.GetParameterImage(paramField.ParameterType);
            }

            return displayObject;
        }

        public override DisplayText GetDisplayText(IMetaObject meta, MemberType memberType)
        {
            var displayText = base.GetDisplayText(meta, memberType);

            // Images are chosen only for complex members with an exact name. Other names and
            // non-complex members keep the base image.
            if (memberType == MemberType.Complex && meta.Name == "Body")
            {

                displayText.Image = IconManager.GetImage(Localizable.Images.JSONBody);
            }
            else if (memberType == MemberType.Complex && meta.Name == "Parameters")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.Parameters);
            }
            else if (memberType == MemberType.Complex && meta.Name == "Output")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.RestOutputReferenced);
            }
            else if (memberType == MemberType.Complex && meta.Name == "Input")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.RestInputReferenced);
            }
            else if (memberType == MemberType.Complex && meta.Name == "ResponseInfo")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.ResponseInfoImg);
            }
            else if (memberType == MemberType.Complex && meta.Name == "RequestInfo")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.RequestInfoImg);
            }
            else if (memberType == MemberType.Complex && meta.Name == "User")
            {
                displayText.Image = IconManager.GetImage(Localizable.Images.User);
            }
            return displayText;
        }

    }
}
