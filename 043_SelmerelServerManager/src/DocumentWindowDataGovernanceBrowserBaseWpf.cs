/*
 * Base for governance browser windows. It hosts a governance web browser control, requires local
 * storage when that control is a WebView, and sets the home URI from DataGovernanceUrl once
 * loaded. Derived windows supply a name and either a fixed URL or an artifact URL through
 * UpdateUrl.
 */
using Selmerel.ServerManager.Controls;
using Selmerel.BaseControls;
using Selmerel.IDE;
using System;

namespace Selmerel.ServerManager
{
    public class DocumentWindowDataGovernanceBrowserBaseWpf : DocumentWindowBrowserBaseWPF
    {
        protected string DataGovernanceUrl { get; set; }
        public long ArtifactId = -1;

        public DocumentWindowDataGovernanceBrowserBaseWpf(IDocumentWindow holder)
            : base(new DataGovernanceWebBrowserControlWpf(),  holder)
        {
            SetDocumentProperties();
            AddLocalStorage();
            // The URL is resolved on Loaded, because derived constructors set DataGovernanceUrl
            // only after this constructor returns.
            this.Loaded += (sender, args) =>
            {
                OnActivated();
            };
            
        }

        private void AddLocalStorage()
        {
            if (WebBrowser is not WebViewBrowserControlWPF browserControl)
                return;
            
            browserControl.IsLocalStorageRequired = true;
        }
        private void OnActivated()
        {
            // -1 means no artifact was chosen, so the fixed URL is kept.
            if (ArtifactId != -1)
            {
                UpdateUrl();
            }
            
            // A null or relative URL makes this Uri constructor throw.
            HomeUri = new Uri(DataGovernanceUrl, UriKind.Absolute);
        }

        protected virtual void SetDocumentProperties()
        {
        }

        protected virtual void UpdateUrl()
        {
        }
    }
}
