/*
 * Lazily created single instance that lets any caller ask for a catalog tree refresh, which it
 * passes on to whoever subscribed to DataSourceBrowserRefreshCatalogTreeEvent; with no subscribers
 * a refresh does nothing.
 */
namespace Selmerel.Core
{
    public class DataSourceCatalogTreeRefreshEventHandler
    {

        private static DataSourceCatalogTreeRefreshEventHandler _NewInstance;
        public delegate void RefreshCatalogTreeDelegate();
        public event RefreshCatalogTreeDelegate DataSourceBrowserRefreshCatalogTreeEvent;

        /// <summary>
        /// Private so instances come only from GetInstance.
        /// </summary>
        private DataSourceCatalogTreeRefreshEventHandler()
        {
        }
        public void RefreshCatalogTree()
        {
            OnDataSourceBrowserRefreshEvent();
        }
        public void OnDataSourceBrowserRefreshEvent()
        {
            DataSourceBrowserRefreshCatalogTreeEvent?.Invoke();
        }
        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static DataSourceCatalogTreeRefreshEventHandler GetInstance() => _NewInstance = _NewInstance ?? new DataSourceCatalogTreeRefreshEventHandler();

    }
}
