/*
 * Holds a list of REST API security schemes together with an OAuth token parameter; the
 * constructor stores both arguments as given, with no null checks.
 */
using System.Collections.Generic;
using Selmerel.Core.RestApi;

namespace Selmerel.DataTransfer.REST2;
public class SecurityInfo
{
    public List<RestApiSecurity> SecuritySchemes { get; set; }
    public OAuthTokenParam OAuthTokenParam { get; set; }
    public SecurityInfo(List<RestApiSecurity> SecuritySchemes, OAuthTokenParam oAuthTokenParam)
    {
        this.SecuritySchemes = SecuritySchemes;
        OAuthTokenParam = oAuthTokenParam;
    }
}
