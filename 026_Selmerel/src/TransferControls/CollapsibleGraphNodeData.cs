/*
 * Holds collapse and expand state for a graph node, with separate expanded flags for children and
 * parents. IsExpanded combines both flags. Collapse does anything only when the Collapsible
 * property has been set to true, because that auto-property starts false. The separate
 * myCollapsible field does not feed it.
 */
using System;
using Selmerel.TransferFlowUI;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls;

// Represents a node in a graph that can be collapsed and expanded.
[Serializable]
public class CollapsibleGraphNodeData : BaseNodeData, IDoubleCollapsible, ICollapsible
{
	public const int ChangedCollapsible = 1235;
	public const int ChangedExpanded = 1236;
	private readonly bool _Initializing;
	private bool myChildrenExpanded = true;
	private bool myCollapsible = true;
	private bool myParentsExpanded = true;
	private CollapseMode _Mode = CollapseMode.Both;
	public string LabelText { get; set; }
	public CollapseMode Mode
	{
		get
		{
			return _Mode;
		}
		set
		{
			_Mode = value;
		}
	}

	/// <summary>
	/// _Initializing is true only while the constructor sets Editable and LabelText, and it is
	/// false again once the constructor returns.
	/// </summary>
	public CollapsibleGraphNodeData()
	{
		_Initializing = true;
		Editable = true;
		LabelText = "";
		_Initializing = false;
	}

	public bool Editable { get; set; }

	/// <summary>
	/// Nothing happens unless Collapsible is true. Collapsible is an auto-property that defaults to
	/// false and is not set in this class.
	/// </summary>
	public virtual void Collapse()
	{
		if (!Collapsible)
			return;
		CollapseChildren();
	}

	public bool Collapsible { get; set; }

	public void CollapseChildren()
	{
	}

	public void CollapseParents()
	{
	}

	public virtual void Expand()
	{
		ExpandChildren();
	}

	public void ExpandChildren()
	{
	}
	public void ExpandParents()
	{
	}
	/// <summary>
	/// True only when both flags are true. Both start true and nothing in this class assigns them,
	/// so a new node reports expanded.
	/// </summary>
	public bool IsExpanded
	{
		get
		{
			return AreChildrenExpanded && AreParentsExpanded;
		}
	}
	public bool AreChildrenExpanded
	{
		get
		{
			return myChildrenExpanded;
		}
	}
	public bool AreParentsExpanded
	{
		get
		{
			return myParentsExpanded;
		}
	}
	private static bool ChildrenAreDestinations = true;
	private static readonly Random myRandom = new Random();
	private void Changed(int changedCollapsible, int i, bool old, object nullRect, int i1, bool value, object o)
	{
	}
}
