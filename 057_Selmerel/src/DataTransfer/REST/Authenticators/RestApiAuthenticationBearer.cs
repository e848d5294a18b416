/*
 * Gets a token by posting the configured username and password as a form to the access-token URL
 * and parsing the reply with the base ParseToken.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core.RestApi;
using Selmerel.Transfer;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Server;

namespace Selmerel.DataTransfer.REST.Authenticators
{
    public class RestApiAuthenticationBearer : RestApiAuthenticationBase
    {
        public RestApiAuthenticationBearer(DataflowItemDataRestOpenApi itemData) : base(itemData)
        {
        }

        public override Token GetToken()
        {
            try
            {
                // The username is sent under both the "user" and "username" keys.
                var payload = new Dictionary<string, string>() { { "user", ItemData.AuthInfo.Username }, { "username", ItemData.AuthInfo.Username }, { "password", ItemData.AuthInfo.Password.Value } };

                var response = MakeRequest(ItemData.AuthInfo.AccesTokenUrl, payload);
                return ParseToken(response);
            }
            catch (Exception exception)
            {
                // Rethrows as TransferException, passing the inner exception when there is one so
                // the underlying cause is kept.
                throw new TransferException(exception.InnerException ?? exception);
            }
        }
    }
}
