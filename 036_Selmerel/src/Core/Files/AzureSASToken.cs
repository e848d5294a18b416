/*
 * Splits a SAS URL into an https endpoint built from its host alone and a token taken from its
 * query string, and rejects URLs that lack either part.
 */
using System;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core.Files;
public class AzureSASToken
{   
    public AzureSASToken(string sasToken)
    {
        var uri = new Uri(sasToken);

        if (String.IsNullOrEmpty(uri.Host) || String.IsNullOrEmpty(uri.Query))
            throw new FSException(Messages.SASUrlInvalid.Text);

        EndPoint = $"{"https://"}{uri.Host}{'/'}";
        Token= uri.Query.RemoveFirstChar();
    }
    public string EndPoint { get; set; }
    public string Token { get; set; }
}
