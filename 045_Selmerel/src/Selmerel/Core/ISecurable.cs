/*
 * Gives an object a settable ResourceCd string.
 */
namespace Selmerel.Core;

public interface ISecurable
{
    string ResourceCd { get; set; }
}
