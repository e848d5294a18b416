/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace Selmerel.TransferControls.TextReport
{
    internal class List
    {
        public List()
        {
        }
    }
}
