/*
 * Shows one data-model object as a tree. Its elements become column nodes, the objects it
 * references become brown nodes, and objects related to it as children become indigo nodes.
 * LoadObjectTree must be given a model and a name before anything appears. It stores both, checks
 * them, and ReloadObjectTree then builds the root through GetObjectTree. Related nodes are filled
 * in only when first selected, and the AfterSelect handler recognises them by their colour.
 * MyTreeNode carries each node's real object name and the object it was reached from, which
 * AddParents and AddChildren use to avoid adding the way back.
 */
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Selmerel.Core;
using Selmerel.Localization;
using Common = Selmerel.Resources.Common;


namespace Selmerel.WindowsControls;

/// <summary>
/// Summary for UserControlCPObjectTree
///
/// WARNING: If you change the name of this class, you will need to change the
///          'Resource File Name' property for the managed resource compiler tool
///          associated with all .resx files this class depends on.  Otherwise,
///          the designers will not be able to interact properly with localized
///          resources associated with this form.
/// </summary>

public class UserControlCPObjectTree : TreeView
{
	/// <summary>
	/// The first pair are the resource names the icons are loaded under. The second pair are the
	/// keys the nodes use to refer to those images.
	/// </summary>
	const string STR_ColumnIcon = "ColumnIcon";
	const string STR_TableIcon = "TableIcon";
	const string COLUMN_NAME = "Column";
	const string TABLE_NAME = "Table";

	private IDataModel _DataModel;

	private string _ObjectName;
	public string ObjectName
	{
		get => _ObjectName;
		set => _ObjectName = value;
	}

	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public IDataModel DataModel
	{
		get => _DataModel;
		set => _DataModel = value;
	}

	public void LoadObjectTree(string objectName, IDataModel model)
	{
		_ObjectName = objectName;
		DataModel = model;

		// The model and name are stored before this check, so a failed load still replaces the
		// earlier values but leaves the old nodes in place.
		if (DataModel == null)
		{
			InfoBox.ShowError(Localizable.Messages.ErrorPopulatingObjectTree_DataModelIsNotProvided.Text);
			return;
		}
		if (string.IsNullOrEmpty(objectName))
		{
			InfoBox.ShowError(Localizable.Messages.ErrorPopulatingObjectTree_BaseObjectNameIsNotProvided.Text);
			return;
		}

		ReloadObjectTree(_ObjectName);
	}

	public UserControlCPObjectTree()
	{
		SetTreeSorting();

		InitializeComponent();

		// The selection handler that expands nodes is attached only outside design mode.
		if (DesignMode) return;

		AddDelegates();
	}

	/// <summary>
	/// When false, only children in one-to-one relationships are added.
	/// </summary>
	public bool ShowAllChildren { get; set; }

	/// <summary>
	/// The Column and Table images get keys at indices 0 and 1, and the nodes refer to them by
	/// these keys.
	/// </summary>
	private void CreateImageList()
	{
		imageList = new ImageList();
		imageList.Images.Add(COLUMN_NAME, (Icon)Common.ResMgr.GetObject(STR_ColumnIcon));
		imageList.Images.Add(TABLE_NAME, (Icon)Common.ResMgr.GetObject(STR_TableIcon));
		imageList.TransparentColor = Color.Transparent;
		imageList.Images.SetKeyName(0, COLUMN_NAME);
		imageList.Images.SetKeyName(1, TABLE_NAME);
		ImageList = imageList;
	}

	private void AddDelegates()
	{
		AfterSelect += NewCPBusinessObjectTree_AfterSelect;
	}

	private void SetTreeSorting()
	{
		Sorted = true;
	}

	private void ReloadObjectTree(string objectName)
	{
		BeginUpdate();
		Nodes.Clear();
		TreeNode rootNode;

		// The root must be a MyTreeNode because AddParents and AddChildren cast it. Its null
		// parent means no back link is filtered out at the top level.
		rootNode = new MyTreeNode(objectName, objectName, null);

		//nodes are from image list
		rootNode.SelectedImageKey = TABLE_NAME;
		rootNode.ImageKey = TABLE_NAME;
		rootNode.ForeColor = Color.Black;

		GetObjectTree(objectName, rootNode);
		Nodes.Add(rootNode);
		EndUpdate();
	}

	protected virtual void GetObjectTree(string objectName, TreeNode root)
	{
		TreeNode node = null;

		if (objectName == null)
		{
			return;
		}

		IMetaObject currentEntity = null;

		// add all elements of this object
		if (_DataModel.MetaObjects.IndexOf(ObjectName) >= 0)
			currentEntity = _DataModel.MetaObjects[objectName];
		// An unknown object adds no nodes, and it also skips the parent and child lookups below.
		if (currentEntity == null)
		{
			return;
		}

		foreach (IDbMetaElement element in currentEntity.Elements)
		{
			// Element nodes are plain TreeNodes in the default colour, so selecting them never
			// triggers expansion.
			node = new TreeNode();
			node.Text = element.Name;
			node.ImageKey = COLUMN_NAME;
			node.SelectedImageKey = COLUMN_NAME;
			root.Nodes.Add(node);
		}

		//go get parent objects
		AddParents(objectName, root);

		if (ShowAllChildren)
		{
			AddChildren(objectName, root, false);
		}
		else
		{
			AddChildren(objectName, root, true);
		}
	}


	/// <summary>
	/// A referenced object is skipped if it is the top-level object, or the object this node was
	/// reached from. For example, when a Customer node opened from Order is expanded, Order is not
	/// added again under it. Deeper cycles can still appear, but only one level at a time as the
	/// user selects nodes.
	/// </summary>
	protected virtual void AddParents(string objectName, TreeNode root)
	{
		IMetaObject currentEntity = DataModel.MetaObjects[objectName];
		if (currentEntity.Referenced == null)
		{
			return;
		}
		for (int i = 0; i < currentEntity.Referenced.Count; i++)
		{
			// The node shows the alias, while the real name is stored for later lookups.
			string metaObjAlias = currentEntity.Referenced.GetAlias(i);

			var metaObj = (IDbMetaObject)(currentEntity.Referenced)[i];

			// prevent loop
			if (metaObj.Name != ObjectName && ((MyTreeNode)root).ParentObjectInTree != metaObj.Name)
			{
				var node = new MyTreeNode(metaObjAlias, metaObj.Name, objectName);
				node.ForeColor = Color.Brown;
				node.ImageKey = TABLE_NAME;
				node.SelectedImageKey = TABLE_NAME;
				root.Nodes.Add(node);
			}
		}
	}

	protected virtual void AddChildren(string metaObjectName, TreeNode root, bool addOnlyOneToOneObjects)
	{
		if (DataModel.Relationships == null)
		{
			return;
		}

		// add all child objects
		foreach (IRelationship relationShip in DataModel.Relationships)
		{
			// Children come from every relationship whose parent is this object, with the child
			// object's own name shown.
			if (relationShip.ParentObjectName.Equals(metaObjectName))
			{
				if (addOnlyOneToOneObjects)
				{
					if (relationShip.Cardinality != RelationshipCardinality.OneToOne)
					{
						continue;
					}
				}

				// prevent loop
				if (((MyTreeNode)root).ParentObjectInTree != relationShip.ChildObjectName)
				{
					var node = new MyTreeNode(relationShip.ChildObjectName, relationShip.ChildObjectName, metaObjectName);
					node.ForeColor = Color.Indigo;
					node.ImageKey = TABLE_NAME;
					node.SelectedImageKey = TABLE_NAME;
					root.Nodes.Add(node);
				}
			}
		}
	}

	#region Component Designer generated code
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	private ImageList imageList;

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
	}
	#endregion

	/// <summary>
	/// Loads the object tree of a related object node the first time it is selected.
	/// </summary>
	private void NewCPBusinessObjectTree_AfterSelect(object sender, TreeViewEventArgs e)
	{
		TreeNode nodeSelected = e.Node;

		// parent
		if (nodeSelected.ForeColor == Color.Indigo || nodeSelected.ForeColor == Color.Brown)
		{
		}
		else
		{
			return;
		}

		// Only nodes with no children are filled, so selecting a node again does not add
		// duplicates. A related object that produces no nodes is looked up again each time it is
		// selected.
		if (nodeSelected.Nodes.Count == 0)
		{
			GetObjectTree(((MyTreeNode)nodeSelected).MetaObjectName, nodeSelected);
		}
	}
}

/// <summary>
/// Tree node that keeps the looked-up object name apart from the displayed text, together with the
/// name of the object whose expansion created it.
/// </summary>
public class MyTreeNode : TreeNode
{
	public MyTreeNode(string alias, string objectName, string parentObjectInTree)
		: base(alias)
	{
		MetaObjectName = objectName;
		ParentObjectInTree = parentObjectInTree;
	}
	public string MetaObjectName;
	public string ParentObjectInTree;
}
