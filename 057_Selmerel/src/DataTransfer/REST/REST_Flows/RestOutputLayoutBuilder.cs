/*
 * Builds the output layout of a publishing REST item. An existing body layout with references or
 * children is converted directly; otherwise the base builder builds from a placeholder meta with
 * the given top name.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST.REST_Flows
{
    public class RestOutputLayoutBuilder : RestLayoutBuilderBase
    {
        private readonly IRestPublishingLayout PublishingItemData;

        public RestOutputLayoutBuilder(IRestLayout itemData)
            : base(itemData)
        {
            // The item must also implement IRestPublishingLayout; any other item makes this cast
            // throw InvalidCastException.
            PublishingItemData = (IRestPublishingLayout)itemData;
        }

        public override RecordLayout BuildOutputLayout(string topMetaName)
        {
            if(PublishingItemData.BodyLayout is not null && HasRefOrChild(PublishingItemData.BodyLayout))
            {
                return new LayoutConverter().CreateRestLayout(PublishingItemData.BodyLayout.Meta);
            }
            
            var placeholderMeta = RestApiLayoutHelper.CreateRestMetaPlaceHolder(topMetaName);
            return BuildLayout(placeholderMeta);
        }
    }
}
