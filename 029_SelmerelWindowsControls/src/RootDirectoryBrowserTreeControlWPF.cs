/*
 * A tree control that shows only the connection named by ConnectionName and reports the directory
 * the user settles on. When the connection list is refreshed, it fills the tree with that single
 * connection and swaps the loading text for the tree. OnDirectoryFinalized forwards the inner
 * tree's event and is also raised by OkClicked for the selected node.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class RootDirectoryBrowserTreeControlWPF : FileBrowserTreeControlWPF
    {
        public delegate void DirectoryFinalized(string finalDirectory);
        /// <summary>
        /// A public delegate field, not an event. Subscribers add themselves with +=, and any
        /// holder can invoke or replace it.
        /// </summary>
        public DirectoryFinalized OnDirectoryFinalized;

        public string ConnectionName { get; set; }
        
        public RootDirectoryBrowserTreeControlWPF()
        {
            TreeView1.OnDirectoryFinalized += treeView_OnDirectoryFinalized;
        }

        private void treeView_OnDirectoryFinalized(string finalDirectory)
        {
            OnDirectoryFinalized?.Invoke(finalDirectory);
        }

        /// <summary>
        /// The method is async void, so every failure must be caught here. A ConnectionName that is
        /// missing from the list throws KeyNotFoundException, which is shown to the user, and the
        /// loading text then stays visible.
        /// </summary>
        protected override async void OnConnectionListRefreshed(IDictionary<string, FtpConnectInfo> infoList)
        {
            try
            {
                if (ConnectionName == null)
                {
                    return;
                }
                              
                FtpConnectInfo ftpInfo = infoList[ConnectionName];
                TreeView1.FillTreeSingle(ftpInfo);
                

                // The visibility switch runs through the dispatcher and is awaited, so it happens
                // on the UI thread after the tree has been filled.
                await Dispatcher.BeginInvoke(new Action(() =>
                {
                    LoadingTextBlock.Visibility = Visibility.Collapsed;
                    TreeView1.Visibility = Visibility.Visible;

                }));
                
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }
        
        public bool OkClicked()
        {
            LocLiterals locTexts = new LocLiterals();
            string placeHolderText = locTexts.PlaceHolderForLoading;
            // This is true only when a node is selected, its Text is non-null and it is not the
            // loading placeholder. If no node is selected, the null from ?. compared with false
            // gives false. A node whose text is the placeholder is also rejected.
            bool returnValue = TreeView1.SelectedNode?.Text?.Equals(placeHolderText) == false;
            
            if (returnValue == true)
            {
                OnDirectoryFinalized?.Invoke(this.TreeView1.GetSelectedDirectory());
            }
            
            return returnValue;
        }
        
    }
}
