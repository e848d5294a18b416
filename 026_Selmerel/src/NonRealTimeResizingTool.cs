/*
 * GoXam resizing tool that, when IsRealtime is false, skips the base tool's resize on each mouse
 * move and instead shows a dashed purple rectangle over the adorned element that follows the
 * mouse. On activation it records the starting mouse point, builds the rectangle, attaches it
 * through OverlayAdorner, and works out which handle was grabbed by testing that point against the
 * original bounds. Mouse moves then reshape only the rectangle, and deactivation removes the
 * adorner before handing over to the base tool. With IsRealtime true, each override defers to
 * ResizingTool.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Northwoods.GoXam;
using Northwoods.GoXam.Tool;

public class NonRealTimeResizingTool : ResizingTool
{
	private Rectangle _ResizingOverlay;

	private Point _InitialLocation;

	private OverlayAdorner _OverlayAdorner;

	private Spot DraggedSpot;

	public bool IsRealtime { get; set; }

	/// <summary>
	/// The parameterless constructor keeps real-time behaviour, so the tool acts like the base
	/// ResizingTool until IsRealtime is set to false.
	/// </summary>
	public NonRealTimeResizingTool()
		: this(isRealtime: true)
	{
	}

	public NonRealTimeResizingTool(bool isRealtime)
	{
		IsRealtime = isRealtime;
	}

	public override void DoActivate()
	{
		base.DoActivate();
		if (!IsRealtime && base.AdornedNode != null)
		{
			Point lastMousePointInModel = base.Diagram.LastMousePointInModel;
			_InitialLocation = new Point(lastMousePointInModel.X, lastMousePointInModel.Y);
			_ResizingOverlay = GetNewRectOverlay();
			AddOverlayToAdornedLayer();
			DraggedSpot = DetermineDraggedSpot();
		}
	}

	private Spot DetermineDraggedSpot()
	{
		int num = 4;
		// A point within 4 units either side of an edge counts as on it; for example, with Left at
		// 100, an X of 97 or 104 is on the left side but 105 is not.
		bool isLeftSide = _InitialLocation.X <= base.OriginalBounds.Left + num && _InitialLocation.X >= base.OriginalBounds.Left - num;
		bool isTopSide = _InitialLocation.Y <= base.OriginalBounds.Top + num && _InitialLocation.Y >= base.OriginalBounds.Top - num;
		bool isRightSide = _InitialLocation.X <= base.OriginalBounds.Right + num && _InitialLocation.X >= base.OriginalBounds.Right - num;
		bool isBottomSide = _InitialLocation.Y <= base.OriginalBounds.Bottom + num && _InitialLocation.Y >= base.OriginalBounds.Bottom - num;
		return GetDraggedSpot(isLeftSide, isTopSide, isRightSide, isBottomSide);
	}

	private Spot GetDraggedSpot(bool isLeftSide, bool isTopSide, bool isRightSide, bool isBottomSide)
	{
		// Corners are checked before single edges, so a point near two sides picks the corner; if
		// no side matches, Spot.None is returned.
		if (isLeftSide && isTopSide)
		{
			return Spot.TopLeft;
		}
		if (isTopSide && isRightSide)
		{
			return Spot.TopRight;
		}
		if (isBottomSide && isRightSide)
		{
			return Spot.BottomRight;
		}
		if (isBottomSide && isLeftSide)
		{
			return Spot.BottomLeft;
		}
		if (isRightSide)
		{
			return Spot.MiddleRight;
		}
		if (isLeftSide)
		{
			return Spot.MiddleLeft;
		}
		if (isTopSide)
		{
			return Spot.MiddleTop;
		}
		if (isBottomSide)
		{
			return Spot.MiddleBottom;
		}
		return Spot.None;
	}

	private void AddOverlayToAdornedLayer()
	{
		AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(base.AdornedElement);
		if (adornerLayer != null)
		{
			_OverlayAdorner = new OverlayAdorner(base.AdornedElement, _ResizingOverlay);
			adornerLayer.Add(_OverlayAdorner);
		}
	}

	private Rectangle GetNewRectOverlay()
	{
		return new Rectangle
		{
			Stroke = Brushes.Purple,
			StrokeThickness = 2.0,
			StrokeDashArray = new DoubleCollection
			{
				2.0,
				2.0
			},
			Fill = Brushes.Transparent,
			Width = base.AdornedElement.Width,
			Height = base.AdornedElement.Height,
			Opacity = 0.5,
			MinHeight = base.AdornedElement.MinHeight,
			MinWidth = base.AdornedElement.MinWidth
		};
	}

	public override void DoMouseMove()
	{
		if (IsRealtime)
		{
			base.DoMouseMove();
		}
		else
		{
			// Returns early if a move arrives before activation has set up the overlay or after
			// deactivation has cleared it.
			if (!base.Active || _ResizingOverlay == null || base.AdornedNode == null)
			{
				return;
			}
			Point lastMousePointInModel = base.Diagram.LastMousePointInModel;
			// The resize is computed for the grabbed spot within the element's minimum and maximum
			// sizes, but only the overlay is changed.
			Rect rect = base.ComputeResize(lastMousePointInModel, DraggedSpot, new Size(base.AdornedElement.MinWidth, base.AdornedElement.MinHeight), new Size(base.AdornedElement.MaxWidth, base.AdornedElement.MaxHeight), constrainedResize: true);
			// The overlay is anchored at the element's origin, so the new bounds are shown by
			// shifting it by their offset from the original top-left corner.
			_ResizingOverlay.RenderTransform = new TranslateTransform(rect.Left - base.OriginalBounds.Left, rect.Top - base.OriginalBounds.Top);
			_ResizingOverlay.Height = Math.Max(base.AdornedElement.MinHeight, rect.Height);
			_ResizingOverlay.Width = Math.Max(base.AdornedElement.MinWidth, rect.Width);
		}
	}

	public override void DoDeactivate()
	{
		if (IsRealtime)
		{
			base.DoDeactivate();
			return;
		}
		if (_ResizingOverlay != null)
		{
			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(base.AdornedElement);
			if (adornerLayer != null && _OverlayAdorner != null)
			{
				adornerLayer.Remove(_OverlayAdorner);
			}
			// Clearing the overlay makes any later DoMouseMove in non-real-time mode return early.
			_ResizingOverlay = null;
		}
		base.DoDeactivate();
	}
}
