/*
 * Holds a constant column identifier string for grid code.
 */
namespace Selmerel.TransferControls.Grid_Log
{
    class GridConstants
    {
        public const string ColId = "ColId";
    }
}
