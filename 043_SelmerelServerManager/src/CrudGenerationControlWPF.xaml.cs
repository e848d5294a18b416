/*
 * Combines a tree of database tables with an info panel. Tree selection changes are forwarded to
 * the info control, and the handler is attached on Loaded and removed on Unloaded so a reloaded
 * control does not end up with two subscriptions. Build fills the tree and pushes its initial
 * selection to the panel, and GetCrudEndpoints returns the endpoints collected by the tree.
 */
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;



namespace Selmerel.ServerManager
{
    /// <summary>
    /// Interaction logic for CrudGenerationControlWPF.xaml
    /// </summary>
    public partial class CrudGenerationControlWPF : BaseUserControlWPF
    {
        public CrudGenerationControlWPF()
        {
            InitializeComponent();
            Loaded += CrudGenerationControlWPF_Loaded;
            Unloaded += CrudGenerationControlWPF_Unloaded;
        }

        private void CrudGenerationControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            Tree.TreeNodeSelectionChanged -= Tree_TreeNodeSelectionChanged;
        }

        private void CrudGenerationControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            Tree.TreeNodeSelectionChanged += Tree_TreeNodeSelectionChanged;
        }

        private void Tree_TreeNodeSelectionChanged(TreeViewNodeViewModel treeNode)
        {
            SelectedNodeChanged(treeNode);
        }

        public void Build(DatabaseInfo dbInfo, TableInfoList tableInfos)
        {
            Tree.Build(dbInfo,tableInfos);
            // Pushes the current selection right after building, so the info panel matches the
            // tree before the user selects anything.
            SelectedNodeChanged(Tree.SelectedNode);
        }

        public void SelectedNodeChanged(TreeViewNodeViewModel treeNode)
        {
            InfoControl.SelectedNodeChanged(treeNode);
        }

        public CrudEndpointsDictionary GetCrudEndpoints()
        {
            var tree = Tree.CrudEndpoints;
            return tree;
        }
    }
}
