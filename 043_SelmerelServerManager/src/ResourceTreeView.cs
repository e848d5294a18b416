/*
 * Shows securable resources as a filterable tree and colours each node green or red according to
 * whether the role being edited may use it. Setting Resources or RoleResources rebuilds the tree
 * through BuildTree, which then runs UpdateTree to repaint from the role list. AddRoleResource and
 * RemoveRoleResource edit the role list in memory and recolour the affected node at once. They
 * also clear ColoredOnce, so the next UpdateAfterSelection repaints everything. FindByUri locates
 * nodes by URI, and BuildUri turns selected nodes back into URIs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Transfer.Descriptions;

namespace Selmerel.ServerManager
{
    public class ResourceTreeView:TreeViewBase
    {
        private List<SecurableResource> _Resources;
        /// <summary>
        /// Full list of securable resources.
        /// </summary>
        public List<SecurableResource> Resources
        {
            get { return _Resources; }
            set
            {
                _Resources = value;
                if (_Resources == null) return;
                BuildOrUpdateTree();
            }
        }
        /// <summary>
        /// Specific resource for current role being edited
        /// </summary>
        public List<SecurableResource> RoleResources
        {
            set
            {
                // Null leaves the previous role list in place; the tree is rebuilt only once the
                // full resource list is also known.
                if (value == null) return;                
                _RoleResourceList = value;
                if (value != null && _Resources != null)              
                    BuildOrUpdateTree();              
            }
        }
        private List<SecurableResource> _RoleResourceList =  new List<SecurableResource>();
        /// <summary>
        /// Permission-free URIs of removed resources, kept so that UpdateTree paints them red once
        /// more before clearing the list.
        /// </summary>
        private List<SecurableResource> _LastRemoved = new List<SecurableResource>();
        
        /// <summary>
        /// Filter used when a new resource list triggers a rebuild; BuildTree's own parameter of
        /// the same name hides it.
        /// </summary>
        public string searchText = string.Empty;
       
        public ResourceTreeView()
        {
         
            InitializeComponent();
            AfterSelect += ResourceTreeView_SelectionsChanged;
        }

        void ResourceTreeView_SelectionsChanged(object sender, EventArgs e)
        {
            // Only ForeColor changes, so CurrentForeColor, which the colour roll-up reads, keeps
            // the permission colour.
            SelectedNode.ForeColor = Color.White;
            SelectedNode.BackColor = Color.Blue;
        }

        public void RemoveRoleResource(string uri, bool inheritParentNodeColor = false)
        {
            // URIs carrying auth parameters are parsed and rebuilt without them, so the lookups
            // below use the plain resource URI.
            if (uri.Contains("AUTHPARAM"))
            {
                var allowResource = new SecurableUriTemplate(uri);
                allowResource.AuthParams.Clear(); // * for removing auth params

                uri = allowResource.RebuildUri();
            }

            // Matching is by substring, and only the first role entry whose URI contains the given
            // URI is removed.
            var securableResource = this._RoleResourceList
                .Where(x => x.Uri.Contains(uri))
                .FirstOrDefault();
            if (securableResource != null)
                this._RoleResourceList.Remove(securableResource);

            //For Removing permission
            string uriWithoutPermission = SecurableUriTemplate.RemovePermissionFromUri(uri);

            ResourceTreeNodeBase node = FindByUri(uri, false);

            var lastRemoved = _LastRemoved
            .Where(x => x.Uri.Contains(uriWithoutPermission)).FirstOrDefault();

            // When inheriting, the node takes its parent's current colour and any pending removal
            // record is dropped. Otherwise the node is painted red and its URI is recorded in
            // _LastRemoved, reusing a matching entry if one exists.
            if (inheritParentNodeColor && node.Parent != null)
            {
                var tempColor = (node.Parent as ResourceTreeNodeBase).CurrentForeColor;
                node.AssignColor(tempColor);

                if (lastRemoved != null)
                {
                    _LastRemoved.Remove(lastRemoved);
                }
            }
            else
            {
                node.AssignColor(ResourceTreeNodeBase.ProhibitedResourceColor);
    
                _LastRemoved.Add(lastRemoved ?? new SecurableResource() { Uri = uriWithoutPermission });
            }

            
            ColoredOnce = false;
        }


        public void AddRoleResource(string uri)
        {
            // Granting replaces a prohibition: the first entry matching the "NO" form of the URI
            // is removed. The URI is added only when no entry already contains it.
            var prohibittedUri = SecurableUriTemplate.ChangePermission(uri, "NO");
            var securableResource = _RoleResourceList.Where(x => x.Uri.Contains(prohibittedUri)).FirstOrDefault();
            var ExistingResource = _RoleResourceList.Where(x => x.Uri.Contains(uri)).FirstOrDefault();
            if (_RoleResourceList.Contains(securableResource))
                _RoleResourceList.Remove(securableResource);
            if (ExistingResource == null) _RoleResourceList.Add(new SecurableResource() { Uri = uri });

            // Auth parameters and permission are both stripped, so this matches the form
            // RemoveRoleResource stores in _LastRemoved.
            string uriWithoutPermission = SecurableUriTemplate.
                                                RemovePermissionFromUri(SecurableUriTemplate.RemoveAuthParamFromUri(uri));
            
            var lastRemoved = _LastRemoved
           .Where(x => x.Uri.Contains(uriWithoutPermission)).FirstOrDefault();
            if (lastRemoved != null)
            {
                _LastRemoved.Remove(lastRemoved);
            }

            FindByUri(uri, false).AssignColor(ResourceTreeNodeBase.PermittedResourceColor);
            ColoredOnce = false;

        }
        /// <summary>
        /// Provides a list of Uri for selected nodes in the <see cref="ResourceTreeView"/>.
        /// </summary>
        public List<string> GetSelectedResourceUris()
        {
            List<ResourceTreeNodeBase> nodes = new List<ResourceTreeNodeBase>();
            foreach (ResourceTreeNodeBase i in this.SelectedNodesCollection)
            {
                nodes.Add(i);                
            }
           
            var uriList = new List<string>();
            foreach (var selectedNode in nodes)
            {
                var uri = BuildUri(selectedNode);
                if (!uriList.Contains(uri))
                    uriList.Add(uri);
            }
            return uriList;
        }
        //build uri string from selected node recursively called inside
        private string BuildUri(ResourceTreeNodeBase node)
        {
            string builtUri = string.Empty;
            string separator = string.Empty;

            ResourceTreeNodeBase parentNode = node.Parent as ResourceTreeNodeBase;
            if (parentNode != null)
            {
                // The parent's path comes first, and a slash is added unless that path already
                // ends in "//". A method node is appended as a query without a slash, so nodes a
                // and b with method GET give "a/b?METHOD=GET".
                builtUri += BuildUri(parentNode);
                separator = (builtUri.EndsWith("//") ? "" : "/");
            }
            if (node.NodeType == NodeType.method)
                builtUri += "?METHOD=" + node.Text;
            else
                builtUri += separator + node.Text;


            return builtUri;
        }
        public void ExpandUpto(string uri)
        {
            // Each matched node along the path is expanded during the search, before the found
            // node is selected.
            ResourceTreeNodeBase node = FindByUri(uri, true);//Where expand node is called
            
            this.SelectNode(node, true);
        }
        public ResourceTreeNodeBase FindByUri(string uri, bool expand = false)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new Exception(Selmerel.Localization.Localizable.Messages.UriIsNullOrEmpty.Text);
            // Only the text before the first '?' is used as the path; the first method parsed from
            // the whole URI names the leaf to find.
            string[] uris = uri.Split('?');
            var templatedUri = new SecurableUriTemplate(uri);
            
            var node = FindByUri(uris[0], this.Nodes, templatedUri.Methods.FirstOrDefault().Item1, 0, expand);

            return node;
        }

        /// <summary>
        /// Recursive bit that finds a TreeNode using it's Uri
        /// </summary>
        private ResourceTreeNodeBase FindByUri(string uri, TreeNodeCollection nodes,
            string method = null, int index = 0, bool expand = false)
        {
            string[] uris = uri.SplitUri();
            // Past the last path piece the method name is searched instead. If SplitUri yields a
            // and b with method GET, index 0 matches a, index 1 matches b and recurses because a
            // method is given, and index 2 matches and returns GET.
            string find = (index >= uris.Length) ? method : uris[index];
            foreach (ResourceTreeNodeBase node in nodes)
            {
                // Text is compared case-insensitively, and only the first matching sibling is
                // followed; there is no backtracking, and null is returned when a level has no
                // match.
                if (find.Equals(node.Text, Selmerel.Core.JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                {
                    if (expand) node.Expand();
                    if (index == uris.Length-1)//* last  uri piece is not having the methods. They are outside of [END]
                    {
                        if (method == null)
                            return node;
                        else
                            return FindByUri(uri, node.Nodes, method, index + 1, expand);
                    }
                    else if (index == uris.Length)
                        return node;
                    else
                        return FindByUri(uri, node.Nodes, method, index + 1, expand);
                }
            }
            return null;
        }
        private void BuildOrUpdateTree()
        {
            BuildTree(searchText);
        }

        /// <summary>
        /// Cleared by colour edits and by UpdateTree, then set by UpdateAfterSelection, so repeated
        /// selections skip the repaint until something changes.
        /// </summary>
        bool ColoredOnce = false;
        private void UpdateTree()
        {
            // Entries apply in list order, and each AssignColor recomputes the ancestors, so a
            // later entry can change a parent coloured earlier; a URI containing PERMISSION=NO in
            // any letter case is painted red.
            foreach (var resource in _RoleResourceList)
            {
                ResourceTreeNodeBase node = FindByUri(resource.Uri, false);
                if (node != null)
                {
                    if (resource.Uri.ToUpper().IndexOf(@"PERMISSION=NO") > -1)
                        node.AssignColor(ResourceTreeNodeBase.ProhibitedResourceColor);
                    else
                        node.AssignColor(ResourceTreeNodeBase.PermittedResourceColor);
                }

            }

            // Removed resources are painted red after the role entries and then forgotten, so each
            // is repainted only once.
            foreach (var resource in _LastRemoved)
            {
                ResourceTreeNodeBase node = FindByUri(resource.Uri, false);
                if (node != null)
                {
                    node.AssignColor(ResourceTreeNodeBase.ProhibitedResourceColor);

                }
            }
            _LastRemoved.Clear();
            ColoredOnce = false;
        }
        public void UpdateAfterSelection()
        {
            if (!ColoredOnce)
            {
                UpdateTree();
            }
            ColoredOnce = true;
        }
        public void BuildTree(string searchText)
        {
            this.Nodes.Clear();
            // Top-level nodes are added whatever the search text, so filtering applies only from
            // their children down; all nodes start red until UpdateTree applies the role colours.
            SecurableUrlTree t = SecurableUrlTree.Create(Resources);
            foreach (var i in t.TopNode.Nodes)
            {
                ResourceTreeNodeBase trn = new ResourceTreeNodeBase(i.Value.Text, NodeType.path, i.Value.Description);
                trn.CurrentForeColor = ResourceTreeNodeBase.ProhibitedResourceColor;
                this.Nodes.Add(trn);
                trn.PopulateSubTree(i.Value, searchText);
            }
            UpdateTree();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Designer
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ResourceTreeView
            // 
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
