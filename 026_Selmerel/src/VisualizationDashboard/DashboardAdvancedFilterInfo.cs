/*
 * Gathers advanced request filters such as server, method, status, content types, URL, client IP,
 * response size and duration. GetQueryText flattens them into a dictionary with fixed keys and
 * passes it to the current server, which builds the query text. Unset values keep their defaults
 * of "All" or empty.
 */
using System.Collections.Generic;
using Selmerel.Core;
namespace Selmerel.VisualizationDashboard
{
    public class DashboardAdvancedFilterInfo
    {
        public RequestContentType RequestContentType {get; set;}
        public RequestContentType ResponseContentType {get; set;}
        public float ResponseDuration {get; set;}
        public string ServerName { get; set; } = "All Servers";
        public string RequestMethod { get; set; } = "All";
        public string Status { get; set; } = "All";
        public string URL { get; set; } = string.Empty;
        public string RequestIP { get; set; } = string.Empty;
        public string ResponseSize {get; set;} = string.Empty;

        public DashboardAdvancedFilterInfo()
        {
        }

        public string GetQueryText()
        {
            var filterValues = new Dictionary<string, string>();

            SetFilterValues(filterValues);

            return JaldaLinContext.Client.Servers.Current.GenerateQueryFromAdvancedFilterParams(filterValues);
        }

        /// <summary>
        /// Each key is added once to a fresh dictionary; Add would throw if this were called twice
        /// on the same dictionary.
        /// </summary>
        private void SetFilterValues(Dictionary<string, string> filterValues)
        {
            filterValues.Add("Method", this.RequestMethod);
            filterValues.Add("ServerName", this.ServerName);
            filterValues.Add("RequestContentType", this.RequestContentType.ToString());
            filterValues.Add("ResponseContentType", this.ResponseContentType.ToString());
            filterValues.Add("Url", this.URL);
            filterValues.Add("Status", this.Status);
            filterValues.Add("ClientIP", this.RequestIP);
            filterValues.Add("ResponseSize", this.ResponseSize);
            // float.ToString() uses the current culture, so the decimal separator follows the
            // user's locale.
            filterValues.Add("DurationMilliSeconds", this.ResponseDuration.ToString());
        }
    }
}
