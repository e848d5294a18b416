/*
 * Gives the credential line for publishing items: a bearer Authorization header built from
 * JaldaLinContext.AuthToken, so the result is the same for every item.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    internal sealed class CurlRestPublishingAuthentication
    {
        private readonly DataflowItemDataApiPublishingBase _itemData;

        public CurlRestPublishingAuthentication(DataflowItemDataApiPublishingBase itemData)
        {
            _itemData = itemData;
        }
        public string ProcessAuthentication()
        {
            return $"{"Authorization"}: {"Bearer"} {JaldaLinContext.AuthToken}";
        }
    }
}
