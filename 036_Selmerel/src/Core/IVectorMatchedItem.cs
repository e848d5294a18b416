/*
 * One search hit: an id and a nullable Score, which may be absent.
 */
namespace Selmerel.Core;

public interface IVectorMatchedItem
{
    public string Id { get; set; }
    public double? Score { get; set; }
}
