using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Selmerel.Core.Properties;

namespace Selmerel.Core.UsageTrackingService
{
    [GeneratedCode("System.Web.Services", "4.7.2046.0"), DebuggerStepThrough, DesignerCategory("code"), WebServiceBinding(Name = "UsageServiceSoap", Namespace = "http://www.vendor.example/usagetracking")]
    public class UsageService : SoapHttpClientProtocol
    {
        private SendOrPostCallback UploadUsageStatsOperationCompleted;
        private bool useDefaultCredentialsSetExplicitly;

        public UsageService()
        {
            Url = Settings.Default.Selmerel_Core_UsageTrackingService_UsageService;
            if (IsLocalFileSystemWebService(Url))
            {
                UseDefaultCredentials = true;
                useDefaultCredentialsSetExplicitly = false;
            }
            else
            {
                useDefaultCredentialsSetExplicitly = true;
            }
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (IsLocalFileSystemWebService(base.Url) && !useDefaultCredentialsSetExplicitly && !IsLocalFileSystemWebService(value))
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                useDefaultCredentialsSetExplicitly = true;
            }
        }

        public event UploadUsageStatsCompletedEventHandler UploadUsageStatsCompleted;

        [SoapDocumentMethod("http://www.vendor.example/usagetracking/UploadUsageStats", RequestNamespace = "http://www.vendor.example/usagetracking", ResponseNamespace = "http://www.vendor.example/usagetracking", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void UploadUsageStats(string contents)
        {
            Invoke("UploadUsageStats", new object[]
            {
                contents
            });
        }

        public void UploadUsageStatsAsync(string contents)
        {
            UploadUsageStatsAsync(contents, null);
        }

        public void UploadUsageStatsAsync(string contents, object userState)
        {
            if (UploadUsageStatsOperationCompleted == null)
            {
                UploadUsageStatsOperationCompleted = OnUploadUsageStatsOperationCompleted;
            }
            InvokeAsync("UploadUsageStats", new object[]
            {
                contents
            }, UploadUsageStatsOperationCompleted, userState);
        }

        private void OnUploadUsageStatsOperationCompleted(object arg)
        {
            if (UploadUsageStatsCompleted != null)
            {
                var invokeCompletedEventArgs = (InvokeCompletedEventArgs)arg;
                UploadUsageStatsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeCompletedEventArgs.Error, invokeCompletedEventArgs.Cancelled, invokeCompletedEventArgs.UserState));
            }
        }

        public new void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }
            var uri = new Uri(url);
            return uri.Port >= 1024 && string.Compare(uri.Host, "localHost", JaldaLinContext.CaseInsensitiveStringComparison) == 0;
        }
    }
}
