/*
 * Adorner that hosts one UIElement as its only visual and logical child, measuring it with the
 * given constraint and arranging it to fill the adorner's final size; NonRealTimeResizingTool uses
 * it to draw its resize overlay.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

public class OverlayAdorner : Adorner
{
	private UIElement child;

	protected override int VisualChildrenCount
	{
		get
		{
			if (child == null)
			{
				return 0;
			}
			return 1;
		}
	}

	public OverlayAdorner(UIElement adornedElement, UIElement child)
		: base(adornedElement)
	{
		this.child = child;
		AddVisualChild(child);
		AddLogicalChild(child);
	}

	protected override Visual GetVisualChild(int index)
	{
		// Only index 0 exists, matching VisualChildrenCount.
		if (index != 0 || child == null)
		{
			throw new ArgumentOutOfRangeException();
		}
		return child;
	}

	protected override Size MeasureOverride(Size constraint)
	{
		if (child != null)
		{
			child.Measure(constraint);
			return child.DesiredSize;
		}
		return default(Size);
	}

	protected override Size ArrangeOverride(Size finalSize)
	{
		if (child != null)
		{
			child.Arrange(new Rect(finalSize));
		}
		return finalSize;
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);
	}
}
