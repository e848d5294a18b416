/*
 * Base type holding the RestOperation that derived REST info types share.
 */
namespace Selmerel.Core;

public abstract class RestInfoBase
{
    public RestOperation RestOperation { get; set; }
}
