/*
 * Defines the abstract browser control contract: navigation, history, loading state, stop and
 * refresh. Subclasses supply everything except ShowTitle.
 */
using System;
using System.Windows.Controls;

namespace Selmerel.BaseControls
{
    public abstract class WebBrowserControlBaseWPF : BaseUserControlWPF
    {
        public bool ShowTitle { get; set; }

        public abstract bool CanGoForward { get; }

        public abstract bool CanGoBack { get; }

        public abstract bool IsLoading { get; }

        public abstract void GoForward();

        public abstract void GoBack();

        public abstract void Stop();

        public abstract void Navigate(Uri url);

        public abstract void Navigate(string url);

        public abstract void RefreshControl();
    }
}
