/*
 * Link relation kind: none, reference or containment; None is the zero default.
 */
namespace Selmerel.TransferControls
{
    public enum LinkMode
    {
        None,
        Reference,
        Containment
    }
}
