using Selmerel.Transfer.UiSupport;
using System.Data;
using System.Data.Common;

namespace Selmerel.QueryEditor
{
    /// <summary>
    /// Fills from a reader that is already open, with the same row cap as the query editors'
    /// FillDataSetAdapter, so a hierarchical provider's command is not run a second time.
    /// </summary>
    internal sealed class ReaderDataAdapter : DataAdapter
    {
        public int Fill(DataSet dataSet, string srcTable, IDataReader reader) =>
            Fill(dataSet, srcTable, reader, 0, UserOptions.Instance.MaxResultRows);
    }
}
