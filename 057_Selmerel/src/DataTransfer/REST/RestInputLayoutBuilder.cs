/*
 * Builds the input layout for a REST publishing item. A body layout that has references or
 * children is used as is, or first converted by LayoutConverter when it is a ReportLayout.
 * Otherwise a placeholder meta named topMetaName is built. The constructor casts to
 * IRestPublishingLayout, so other IRestLayout kinds fail there.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
    public class RestInputLayoutBuilder : RestLayoutBuilderBase
    {
        private readonly IRestPublishingLayout PublishingItemData;

        public RestInputLayoutBuilder(IRestLayout itemData) : base(itemData)
        {
            PublishingItemData = (IRestPublishingLayout)itemData;
        }

        public override RecordLayout BuildInputLayout(string topMetaName)
        {
            if (PublishingItemData.BodyLayout != null && HasRefOrChild(PublishingItemData.BodyLayout))
            {
                if (PublishingItemData.BodyLayout is ReportLayout)
                {
                    return new LayoutConverter().CreateRestLayout(PublishingItemData.BodyLayout.Meta);
                }

                return (RecordLayout)PublishingItemData.BodyLayout;
            }
            
            var layoutMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName);
            return BuildLayout(layoutMeta); 
        }
    }
}
