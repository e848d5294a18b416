using System;
using System.Windows.Forms;

namespace Selmerel.IDE
{
    /// <summary>
    /// WinForms document window that shows a web page; setting HomeUri navigates to it.
    /// </summary>
    public class DocumentWindowBrowserBase : DocumentWindowBase
    {
        private readonly WebBrowser _WebBrowser = new WebBrowser { Dock = DockStyle.Fill };
        private Uri _HomeUri;

        public DocumentWindowBrowserBase()
        {
            Controls.Add(_WebBrowser);
        }

        public Uri HomeUri
        {
            get { return _HomeUri; }
            set
            {
                _HomeUri = value;
                _WebBrowser.Navigate(value);
            }
        }
    }
}
