/*
 * Hosts an offline GraphQL query editor and, on request, an online editor window, keeping both of
 * them and the dataflow item's GraphQLQuery in step. Edits in the offline control update the item
 * and push the query into the online window if one exists. Confirming the online window updates
 * the item and reloads the offline control. The online window is created once and reused, and
 * OkToProceedNext disposes it.
 */
using System.Windows;
using System.Windows.Media.Effects;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class RestClientGraphQLParentControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private const double _Width = 1200;
        private const double _Height = 700;
        private const double _MinHeight = 500;
        private const double _MinWidth = 600;
        private RestClientOnlineGraphQLControlWPF _OnlineGraphQlControl;

        private DataflowItemDataRestOpenApi ItemDataRestOpenApi => Action as DataflowItemDataRestOpenApi;
        /// <summary>
        /// Joins BaseUrl and Resource with no separator; if the item is null, both parts are null
        /// and the result is an empty string.
        /// </summary>
        private string Endpoint => ItemDataRestOpenApi?.BaseUrl + ItemDataRestOpenApi?.Resource;
        private string GraphQLQuery => ItemDataRestOpenApi?.GraphQLQuery;

        public RestClientGraphQLParentControlWPF()
        {
            InitializeComponent();
            onlineEditorBtn.Click += OnlineEditorBtn_Click;
            offlineGraphQlControl.Loaded += OfflineGraphQlControl_Loaded;
            offlineGraphQlControl.OnQueryChanged += OnQueryChanged;
        }

        private void OfflineGraphQlControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(GraphQLQuery))
            {
                offlineGraphQlControl.SetGraphQLQuery(GraphQLQuery);
            }
        }

        private void OnlineEditorBtn_Click(object sender, RoutedEventArgs e)
        {
            // Created lazily on the first click and then kept, so offline edits made later still
            // reach it through OnQueryChanged.
            _OnlineGraphQlControl ??= GetOnlineClient();
            if (_OnlineGraphQlControl == null)
            {
                return;
            }

            _OnlineGraphQlControl.MinHeight = _MinHeight;
            _OnlineGraphQlControl.MinWidth = _MinWidth;
            _OnlineGraphQlControl.Width = _Width;
            _OnlineGraphQlControl.Height = _Height;
            // ShowDialog returns once the window hides. DialogResult here is the window's own
            // public bool field, which only its OK button sets to true.
            _OnlineGraphQlControl.ShowDialog();
            if (_OnlineGraphQlControl.DialogResult)
            {
                OnQueryChanged(_OnlineGraphQlControl.GetQuery(), true);
            }
        }
        
        private RestClientOnlineGraphQLControlWPF GetOnlineClient()
        {
            return new RestClientOnlineGraphQLControlWPF(GraphQLQuery, Endpoint);
        }

        /// <summary>
        /// The flag decides the direction: an update from the online editor refreshes the offline
        /// control, and any other update reloads the online window if it was ever opened.
        /// </summary>
        private void OnQueryChanged(string newQueryValue, bool fromOnlineEditor = false)
        {
            ItemDataRestOpenApi.GraphQLQuery = newQueryValue;
            if (fromOnlineEditor)
            {
                offlineGraphQlControl.SetGraphQLQuery(GraphQLQuery);
            }
            else
            {
                _OnlineGraphQlControl?.SetGraphQLQuery(Endpoint, GraphQLQuery);
            }
        }

        public bool OkToProceedNext()
        {
            _OnlineGraphQlControl?.Dispose();
            return true;
        }
    }
}
