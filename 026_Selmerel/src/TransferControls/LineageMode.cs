/*
 * Lineage scope by element, action or document, plus an Invalid marker.
 */
namespace Selmerel.TransferControls
{
    public enum LineageMode
    {
        Element,
        Action,
        Document,
        Invalid
    }
}
