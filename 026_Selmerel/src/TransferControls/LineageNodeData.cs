/*
 * Node data for lineage graphs, holding the lineage item, its expressions, its highlight pen and
 * its source and destination nodes. The parameterless constructor sets defaults, and the item
 * constructor chains to it, then resolves the item to a lineage action to work out an image name.
 * Highlight state is kept in IsHighlighted. Setting it calls RefreshNode, which replaces Pen with
 * a highlight or a normal pen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Colors = System.Windows.Media.Colors;

namespace Selmerel.TransferControls;

internal class LineageNodeData : CollapsibleGraphNodeData
{
	public List<string> Expressions { get; set; }
	private readonly Color HighLightColor = Colors.Gray;
	private readonly Color NormalColor = Colors.Transparent;
	private const float HightLightFontSize = 8.0f;
	private const float NormalWidth = 1.0f;
	private const float NormalFontSize = 8.0f;
	private readonly Color SecondaryHighlightColor = Colors.Transparent;
	private const float SecondaryHighlightWidth = 1.5f;
	private readonly LineageItem item;
	private PopupMenuBase PopupMenu;

	/// <summary>
	/// Defaults shared by both constructors: not deletable, empty label, empty expression list.
	/// </summary>
	public LineageNodeData()
	{
		Deletable = false;
		LabelText = string.Empty;
		Expressions = [];
	}

	public bool Deletable { get; set; }

	/// <summary>
	/// The list is kept by reference, not copied. The tooltip puts one expression per line, so
	/// ["a", "b"] gives "a\nb".
	/// </summary>
	public void SetExpressions(List<string> expressions)
	{
		Expressions = expressions;
		ToolTipText = string.Join("\n", expressions);
	}

	/// <summary>
	/// For a LineageElement, the action is looked up by document and action name in the given
	/// graph, or in the global graph when graph is null. A LineageAction is used directly.
	/// </summary>
	public LineageNodeData(LineageGraph graph, LineageItem item)
		: this()
	{
		this.item = item;
		var brush = Colors.LightSteelBlue;

		LineageAction action = null;
		if (item is LineageElement file)
		{
			action = (graph ?? LineageManager.Instance.GetGraph()).DocumentActions.Get(file.Document, file.Action);
		}

		if (item is LineageAction lineageAction)
		{
			action = lineageAction;
		}

		if (action != null)
		{
			var template = FlowTemplateLoader.Instance.Get(action.ActionTemplateName);

			// The image name is the template name plus "HD", plus the Input suffix if the item
			// name contains "||Input". The Output suffix is used only when there is no Input
			// match, because Input is checked first.
			var imageName = action.ActionTemplateName + "HD";
			if (item.Name.Contains("||Input"))
			{
				imageName += Localization.Localizable.Strings._Input;
			}
			else if (item.Name.Contains("||Output"))
			{
				imageName += Localization.Localizable.Strings._Output;
			}

			var image = IconManager.GetImage(imageName);
		}

		if (item is LineageDocument)
		{
			var errorColor = Colors.LightGray;
		}
		else if (item is LineageSharedAction)
		{
			var errorColor = Colors.LightGray;
		}
	}

	public bool Visited { get; set; }
	public event EventHandler<EventArgs> DoubleClick;
	public event EventHandler<EventArgs> SingleClick;
	private Control _ContextControl;

	/// <summary>
	/// Returns the view when one is set. Otherwise it returns a fresh Control on every call,
	/// replacing the stored one.
	/// </summary>
	public virtual Control ContextControl
	{
		get
		{
			if (View == null)
				_ContextControl = new Control();
			else
				_ContextControl = View;

			return _ContextControl;
		}
	}
	public LineageItem LineageItem => item;

	private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
	{
		var builder = new LineageToolbarBuilder();
		PopupMenu = builder.BuildPopupMenu(contextSpecificCommands);
	}

	/// <summary>
	/// Returns a new empty list. Subclasses can override it to supply commands for the popup menu.
	/// </summary>
	public virtual List<ICommand> GetContextSpecificCommands()
	{
		return new List<ICommand>();

	}

	private bool _IsHighlighted;

	public bool IsHighlighted
	{
		get
		{
			return _IsHighlighted;
		}
		// Every assignment, even of an unchanged value, rebuilds Pen through RefreshNode.
		set
		{
			_IsHighlighted = value;
			RefreshNode();
		}
	}

	public virtual void RefreshNode()
	{
		if (IsHighlighted)
		{
			HighLight();
		}
		else
		{
			RemoveHighLight();
		}
	}

	public Pen Pen { get; set; }

	public bool SuspendsUpdates { get; set; }

	public bool Movable { get; set; }

	public System.Windows.Point Position { get; set; }

	public bool LeftHandleVisible { get; set; }
	public bool RightHandleVisible { get; set; }

	public IEnumerable<LineageNodeData> Sources { get; set; }
	public IEnumerable<LineageNodeData> Destinations { get; set; }

	/// <summary>
	/// Gray pen, 0.5 thick. RemoveHighLight uses a transparent pen 1 thick, and SecondaryHighlight
	/// a transparent pen of thickness 0.
	/// </summary>
	internal void HighLight()
	{
		var pen = new Pen(new SolidColorBrush(HighLightColor), 0.5);
		Pen = pen;
	}

	internal void RemoveHighLight()
	{
		var pen = new Pen(new SolidColorBrush(NormalColor), 1f);
		Pen = pen;

	}

	internal void SecondaryHighlight()
	{
		var pen = new Pen(new SolidColorBrush(SecondaryHighlightColor), 0);
		Pen = pen;
	}
}
