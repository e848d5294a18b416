/*
 * Pairs the inherited RestOperation with a RestApiConnectInfo.
 */
namespace Selmerel.Core;

public class RestConnectionAndOperation : RestInfoBase
{
    public RestApiConnectInfo ApiConnectInfo { get; set; }
}
