/*
 * A tree view that lists each entry of a NetContext as a root node with a table icon. Each root
 * holds one child per element of the entry's meta object, followed by brown nodes for the objects
 * it references. Assigning Context rebuilds the whole tree. Selecting a childless brown node fills
 * it on demand: the code climbs to its root node, finds the matching context entry, and adds the
 * elements of the referenced object named by the node.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
	public class UserControlBusinessTree : TreeView
	{
		/// <summary>
		/// Icon names fetched from WinFormsIconManager, followed by the image list keys that nodes
		/// use to choose an icon.
		/// </summary>
		private const string STR_RuleElement16 = "RuleElement16";
		private const string STR_RuleObject16 = "RuleObject16";
		private const string COLUMN_NAME = "Column";
		private const string TABLE_NAME = "Table";
		private NetContext _Context;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;
		private ImageList imageList;
		
		public UserControlBusinessTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Subscribe to the AfterSelect event from the TreeView 
			// superclass.
			this.AfterSelect += new TreeViewEventHandler(UserControlBusinessTree_AfterSelect);

			// In design mode the image list is not created, so nodes get no icons.
			if (this.DesignMode)
				return; 

			CreateImageList();
		}
		 
		public NetContext Context
		{
			get
			{
				return _Context;
			}
			set
			{
				_Context = value;

				// Assigning a non-null context outside design mode rebuilds the tree at once;
				// assigning null keeps the current nodes.
				if( !this.DesignMode && value != null )
				{
					ReloadObjectTree( _Context );
				}
			}
		}

		void CreateImageList()
		{
			imageList = new ImageList();
			// Create an image list and load the associated image.
			imageList.Images.Add( COLUMN_NAME, WinFormsIconManager.GetImage( STR_RuleElement16 ) );		
			imageList.Images.Add( TABLE_NAME,  WinFormsIconManager.GetImage( STR_RuleObject16 ) );
			imageList.TransparentColor = Color.Transparent;
			imageList.Images.SetKeyName(0, COLUMN_NAME);
			imageList.Images.SetKeyName(1, TABLE_NAME);

			this.ImageList = imageList;
		}

		private void ReloadObjectTree(NetContext context)
		{
			// BeginUpdate and EndUpdate suspend redrawing while all nodes are replaced, and Clear
			// drops any nodes built from an earlier context.
			this.BeginUpdate();
			this.Nodes.Clear();

			MyTreeNode rootNode;
			foreach (NetContextEntry entry in context)
			{
				rootNode = new MyTreeNode(entry.ObjectName, entry.ObjectName, null);
				rootNode.SelectedImageKey = TABLE_NAME;
				rootNode.ImageKey = TABLE_NAME;
				// Level 0 makes GetObjectTree add the entry's elements and referenced objects
				// below the root.
				GetObjectTree(entry.Meta, rootNode, 0);
				this.Nodes.Add(rootNode);
			}

			this.EndUpdate();
		}

		/// <summary>
		/// Fills a reference node on demand. It finds the root node above it, the context entry
		/// named by that root, and the referenced meta object named by the node itself, then adds
		/// one child per element. Nothing is added when no context is set or no reference matches
		/// the node text.
		/// </summary>
		private void GetObjectTree(string metaObjectName, TreeNode selectedNode)
		{
			if (_Context == null)
				return;
			TreeNode parentNode = GetParentNode(selectedNode);
			NetContextEntry entry = GetContextEntry(parentNode);
			IMetaObject meta = GetMeta(selectedNode, entry);
			if (meta == null)
				return;
			TreeNode childNode = null;
			foreach(IMetaElement element in meta.Elements)
			{
				childNode = new TreeNode();
				childNode.Text = element.Name;
				childNode.ImageKey = COLUMN_NAME;
				childNode.SelectedImageKey = COLUMN_NAME;
				selectedNode.Nodes.Add(childNode);
			}
		}

		/// <summary>
		/// Expects a node whose parent is a root node, as the reference nodes added by AddParents
		/// are, and returns that root.
		/// </summary>
		private TreeNode GetParentNode(TreeNode selectedNode)
		{
			TreeNode parentNode = null;
			while(parentNode == null)
			{
				if (selectedNode.Parent.Parent == null)
				{
					parentNode = selectedNode.Parent;
					break;
				}
			}

			return parentNode;
		}

		private IMetaObject GetMeta(TreeNode selectedNode, NetContextEntry entry)
		{
			// string.Compare without options is case-sensitive and culture-aware, so the node text
			// must match a reference name exactly; the first match wins.
			for (int i = 0; i < entry.Meta.Referenced.Count; i++)
			{
				IDbMetaObject reference = (IDbMetaObject)entry.Meta.Referenced[i];
				if (string.Compare(reference.Name, selectedNode.Text) == 0)
				{
					return reference;
				}
			}

			return null;
		}
		
		private NetContextEntry GetContextEntry(TreeNode parent)
		{
			// Matches against entry ObjectName, the same text ReloadObjectTree gave each root
			// node.
			foreach(NetContextEntry entry in _Context)
			{
				if (string.Compare(parent.Text, entry.ObjectName) == 0)
				{
					return entry;
				}
			}

			return null;
		}

		private void GetObjectTree(IMetaObject iMetaObject, TreeNode root, int level)
		{
			// Only level 0 does anything, so a single call adds one tier of columns and
			// references.
			if (level < 1)
			{
				TreeNode node = null;
				if (iMetaObject != null)
				{
					foreach (IMetaElement element in iMetaObject.Elements)
					{
						node = new TreeNode();
						node.Text = element.Name;
						node.SelectedImageKey = COLUMN_NAME;
						node.ImageKey = COLUMN_NAME;
						root.Nodes.Add(node);
					}
					AddParents(iMetaObject, root);
				}
			}
		}

		private void AddParents(IMetaObject metaObject, TreeNode root)
		{
			// A null object or a null reference list adds nothing.
			if (metaObject == null || metaObject.Referenced == null)
			{
				return;
			}

			for (int i = 0; i < metaObject.Referenced.Count; i++)
			{
				IMetaObject parentTree = metaObject.Referenced[i];
				var rootNode = new MyTreeNode(parentTree.Name, parentTree.Name, parentTree.Name);
				// The brown fore color marks reference nodes; AfterSelect relies on it to expand
				// them on demand.
				rootNode.ForeColor = Color.Brown;
				rootNode.ImageKey = TABLE_NAME;
				rootNode.SelectedImageKey = COLUMN_NAME;
				root.Nodes.Add(rootNode);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// UserControlBusinessTree
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		private void UserControlBusinessTree_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Get the node that fired the event from the 
			// event arguments.
			TreeNode node = e.Node; 

			// Only nodes in these colors that have no children yet are filled, so selecting an
			// already filled node again does not add duplicates.
			if (node.ForeColor == Color.Indigo || node.ForeColor == Color.Brown)
			{
				// If the node is not populated, fill in the child nodes. 
				if(node.Nodes.Count == 0) 
				{
					GetObjectTree(node.Text, node);
				}
			}
		}
	}
}
