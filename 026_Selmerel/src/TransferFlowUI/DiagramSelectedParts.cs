/*
 * Tracks the selected diagram objects in its own list, alongside the GoXam diagram's
 * SelectedParts. Adding or removing an object sets its containing Node's ZOrder to 1 or 0. For
 * TreeViewItemPorts, the selection state is mirrored to the bound TreeItem's IsSelected.
 * BaseNodeControls are matched by their Item, so two controls for the same item count as one in
 * Remove and Contains.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.WindowsControls;
using Selmerel.UserInterface.WPF;
using Northwoods.GoXam;
using System.Windows;
using System.Windows.Controls;
using Diagram = Northwoods.GoXam.Diagram;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI;

internal class DiagramSelectedParts : IDiagramSelection, IEnumerable<IDiagramObject>, IEnumerable
{
	private readonly Northwoods.GoXam.Diagram Diagram;
	public List<IDiagramObject> SelectedObjects = new List<IDiagramObject>();

	public DiagramSelectedParts(Northwoods.GoXam.Diagram diagram)
	{
		this.Diagram = diagram;
	}

	/// <summary>
	/// Each access builds a new collection from the list, so changes to the result do not touch
	/// SelectedObjects.
	/// </summary>
	private ObservableCollection<IDiagramObject> SelectedParts => GetSelectedParts();

	private ObservableCollection<IDiagramObject> GetSelectedParts()
	{
		ObservableCollection<IDiagramObject> observableCollection = new ObservableCollection<IDiagramObject>(SelectedObjects);
		return observableCollection;
	}

	public IDiagramObject SelectedObject { get; set; }

	/// <summary>
	/// An explicitly set SelectedObject wins; otherwise the first listed object is used, or null
	/// when nothing is selected.
	/// </summary>
	private IDiagramObject GetPrimarySelectedObject()
	{
		return SelectedObject ?? SelectedObjects.FirstOrDefault();
	}

	public IDiagramObject Primary => GetPrimarySelectedObject();

	public int Count => SelectedObjects.Count;

	public IDiagramObject First => GetPrimarySelectedObject();

	public object DiagramComponent => null;

	/// <summary>
	/// The ZOrder is raised even when the object is already listed; duplicates are not added a
	/// second time.
	/// </summary>
	public void Add(IDiagramObject obj)
	{
		Node node = (obj as FrameworkElement).FindVisualParent<Node>();
		if (node != null)
		{
			node.ZOrder = 1.0;
		}
		if (obj != null && !SelectedObjects.Contains(obj))
		{
			SelectedObjects.Add(obj);
			if (obj is TreeViewItemPort p && p.DataContext is TreeItem treeItem)
			{
				treeItem.IsSelected = true;
			}
		}
	}

	/// <summary>
	/// The diagram's own selection is cleared first, then the tree items are unmarked before the
	/// list is emptied. SelectedObject is left as it was.
	/// </summary>
	public void Clear()
	{
		Diagram.SelectedParts.Clear();
		SelectedObjects.ForEach(delegate(IDiagramObject item)
		{
			if (item is TreeViewItemPort p && p.DataContext is TreeItem treeItem)
			{
				treeItem.IsSelected = false;
			}
		});
		SelectedObjects.Clear();
	}

	public IEnumerator<IDiagramObject> GetEnumerator()
	{
		foreach (IDiagramObject selectedObject in SelectedObjects)
		{
			yield return selectedObject;
		}
	}

	public IEnumerable<IDiagramObject> GetObjects()
	{
		return SelectedObjects;
	}

	/// <summary>
	/// For a BaseNodeControl, this removes the first listed control with the same Item, which need
	/// not be the same instance. Other objects are removed by equality.
	/// </summary>
	public void Remove(IDiagramObject obj)
	{
		Node node = (obj as FrameworkElement).FindVisualParent<Node>();
		if (node != null)
		{
			node.ZOrder = 0.0;
		}
		if (obj is BaseNodeControl baseNodeControl)
		{
			Diagram.SelectedParts.Remove(baseNodeControl.Node);
		}
		else if (obj is BaseLinkControl baseLinkControl)
		{
			Diagram.SelectedParts.Remove(baseLinkControl.Link);
		}
		BaseNodeControl baseNodeControl2 = obj as BaseNodeControl;
		if (baseNodeControl2 == null)
		{
			SelectedObjects.Remove(obj);
		}
		else
		{
			for (int i = 0; i < SelectedObjects.Count; i++)
			{
				if (SelectedObjects[i] is BaseNodeControl baseNodeControl3 && baseNodeControl3.Item == baseNodeControl2.Item)
				{
					SelectedObjects.RemoveAt(i);
					break;
				}
			}
		}
		if (obj is TreeViewItemPort p && p.DataContext is TreeItem treeItem)
		{
			treeItem.IsSelected = false;
		}
	}

	/// <summary>
	/// Replaces the whole selection with this one object, unmarking the previous tree items first.
	/// Objects that are not a Part reach Diagram.Select as null.
	/// </summary>
	public void Select(IDiagramObject obj)
	{
		if (obj == null)
		{
			return;
		}
		SelectedObjects.ForEach(delegate(IDiagramObject item)
		{
			if (item is TreeViewItemPort p && p.DataContext is TreeItem treeItem)
			{
				treeItem.IsSelected = false;
			}
		});
		SelectedObjects.Clear();
		SelectedObjects.Add(obj);
		if (obj is TreeViewItemPort p2 && p2.DataContext is TreeItem treeItem2)
		{
			treeItem2.IsSelected = true;
		}
		Diagram.Select(obj as Part);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		foreach (IDiagramObject selectedObject in SelectedObjects)
		{
			yield return selectedObject;
		}
	}

	/// <summary>
	/// Non-node objects are looked up through this enumerator; node controls match any listed
	/// control with the same Item.
	/// </summary>
	public bool Contains(IDiagramObject obj)
	{
		if (!(obj is BaseNodeControl nodeControl))
		{
			return Enumerable.Contains(this, obj);
		}
		return GetObjects().Any((IDiagramObject item) => item is BaseNodeControl baseNodeControl && baseNodeControl.Item == nodeControl.Item);
	}
}
