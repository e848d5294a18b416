/*
 * Root tree node for one REST API set: it holds the set's base URL, its security schemes and
 * whether the set is custom, and it is drawn with the RootNode image. Fill appends a path node
 * beneath it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    internal class ApiBaseNode : TreeNode
    {
        public readonly bool IsCustom;
        public readonly string BaseUrl;
        public readonly List<RestApiSecurity> SecuritySchemes;

        public ApiBaseNode(String text, 
            string baseUrl, 
            bool isCustomApiSet,
            List<RestApiSecurity> securitySchemes) : base(text)
        {
            ImageKey = @"RootNode";
            SelectedImageKey = @"RootNode";
            BaseUrl = baseUrl;
            SecuritySchemes = securitySchemes;
            IsCustom = isCustomApiSet;
        }

        public void Fill(RestPathNode restPathNode)
        {
            // TreeView is null until this node is attached to a tree. BeginUpdate and EndUpdate
            // make the tree repaint once, and EndUpdate runs even when the add fails.
            TreeView.BeginUpdate();
            try
            {
                Nodes.Add(restPathNode);
            }
            catch (DbProviderException ex)
            {
                InfoBox.ShowError(ex);
            }
            finally
            {
                TreeView.EndUpdate();
            }
        }
    }
}
