/*
 * Contract for a host of a SelmerelDataGridWpf that also implements ISynchronizeInvoke, with a
 * dispatcher timer and id column name, and that fetches item batches asynchronously and appends or
 * top-inserts them.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Selmerel.WindowsControls
{
    public interface ISelmerelGridViewContainer : ISynchronizeInvoke
    {
        SelmerelDataGridWpf SelmerelDatagridView { get; }
        DispatcherTimer Timer { get; }
        string IdColumnName { get; }
        Task<object[]> GetItemsStartingAt(int startAt);
        Task<object[]> GetItemsIncremental(int FromId);
        void AddItemsToGrid(object[] items, bool append = false);
        void InsertItemsAtTopofTheGrid(object[] items);
    }
}
