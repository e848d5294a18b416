/*
 * Shows one map as a pannable, zoomable SkiaSharp canvas, with a background image, a grid and one
 * icon strip per placed target. Each paint clears the surface and then draws the background, grid
 * and targets in that order, so later layers cover earlier ones. Touches go through OnPressed,
 * OnMoved and OnReleased: a press selects the item under the finger only while Unlocked is set, a
 * move drags that item or pans the canvas, and a release clears the selection. Items live in the
 * shared _map.Items list, whose order sets drawing order. Items are added to or removed from that
 * list through AddTarget and RemoveTarget, which also save through MapService.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using Microsoft.Maui.Graphics;
using JaldaLin;
using Microsoft.Maui.Platform;

namespace JaldaLin;

public class TargetsCanvasView : CanvasView
{
    const string TAG = nameof(TargetsCanvasView);
    public const float ICON_SIZE = 96;

    readonly TargetMap _map;

    public TargetMapBackground MapBackground { get; set; }
    public bool Unlocked { get; set; }


    /// <summary>
    /// Both axes share a zoom range of 1 to 4 and start at 2.
    /// </summary>
    public TargetsCanvasView(TargetMap map)
    {
        _map = map;
        ScaleDataX.Max = ScaleDataY.Max = 4;
        ScaleDataX.Min = ScaleDataY.Min = 1;
        ScaleDataX.Value = ScaleDataY.Value = 2;
    }

    /// <summary>
    /// The logical canvas takes the background image's stored size when the map has one, and the
    /// display size otherwise; that size bounds the grid and the background rectangle.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        if (_map.Background == null)
        {
            CanvasWidth = DisplayWidth;
            CanvasHeight = DisplayHeight;
        }
        else
        {
            CanvasWidth = _map.Background.Size.Width;
            CanvasHeight = _map.Background.Size.Height;
        }
        InvalidateSurface();
    }

    /// <summary>
    /// Drawing order matters: the grid is drawn over the background, and the targets over both.
    /// </summary>
    protected override void OnPaintSurface(SKPaintSurfaceEventArgs args)
    {
        SKCanvas canvas = args.Surface.Canvas;
        canvas.Clear();
        base.OnPaintSurface(args);
        DrawCanvasBackground(canvas);
        DrawGrid(canvas);
        DrawTargets(canvas);
    }


    /// <summary>
    /// Returns without drawing when there is no MapBackground or its Data is empty; otherwise Data
    /// is read as Base64 image bytes, the same encoding TargetsMapView.AddMap writes.
    /// </summary>
    void DrawCanvasBackground(SKCanvas canvas)
    {
        if (MapBackground == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(MapBackground.Data))
        {
            return;
        }

        using MemoryStream stream = new MemoryStream(Convert.FromBase64String(MapBackground.Data));
        using SKBitmap bitmap = SKBitmap.Decode(stream);

        SKPaint paint = new SKPaint();
        // Opacity is a 0 to 1 fraction scaled to an alpha byte, so 0.5 gives 127 after the cast
        // truncates 127.5.
        paint.Color = SKColors.White.WithAlpha((byte)(MapBackground.Opacity * 255));

        // The translation is undone after the bitmap is drawn so the grid and targets, which
        // position themselves through ToDisplay, are not shifted twice.
        canvas.Translate(CanvasTranslation.X, CanvasTranslation.Y);
        
        // The width and height are truncated to whole numbers before the zoom factor is applied,
        // so a 1000.7 wide canvas at zoom 2 is drawn 2000 wide.
        canvas.DrawBitmap(bitmap, new SKRect(0, 0, (int)CanvasWidth * ScaleValueX, (int)CanvasHeight * ScaleValueY), paint);

        canvas.Translate(-CanvasTranslation.X, -CanvasTranslation.Y);
    }
    /// <summary>
    /// Works out which item and which of its module cells was tapped, then acts on that item's
    /// target; taps on empty space do nothing.
    /// </summary>
    protected override async void OnTapped(PointF point)
    {
        base.OnTapped(point);
        Logger.Info(TAG, $"point:{point}");
        var findResult = GetItemAndModuleFromPoint2(point);
        TargetMapItem item = findResult.Item1;
        TargetMapModuleType module = findResult.Item2;
        if (item == null)
        {
            return;
        }

        var target = DataService.Instance.GetTarget(item.TargetId);
        if (module == TargetMapModuleType.Brightness)
        {
            var popup = new TargetBrightnessPopup(target);
            await SelmerelNavigation.Current.ShowPopup(popup);
        }
        else if (module == TargetMapModuleType.Identify)
        {
            // Toggles identify, so a second tap on the same cell switches it back.
            LightIdentifyHelper.SetIdentifyForTarget(target, !target.IsIdentifyActive);
        }
        else if (module == TargetMapModuleType.Edit)
        {
            TargetNavigation.EditLastProgram(target);
        }
        else if (module == TargetMapModuleType.Target)
        {
            DataService.Instance.SelectTarget(target);
        }
    }

    /// <summary>
    /// Selecting on press is what lets OnMoved drag an item; while the view is locked, a press
    /// selects nothing and moves only pan.
    /// </summary>
    protected override void OnPressed(PointF point)
    {
        base.OnPressed(point);
        Logger.Info(TAG, $"point:{point}");
        if (!Unlocked)
        {
            return;
        }
        SelectItem(point);
    }

    /// <summary>
    /// Pinch moves are ignored here so they do not also pan or drag. The finger delta is multiplied
    /// by Density and divided by the zoom so an item keeps up with the finger: with delta 10,
    /// density 2 and zoom 2, Location.X drops by 10.
    /// </summary>
    protected override void OnMoved(TouchActionEventArgs args)
    {
        base.OnMoved(args);
        if (IsScaling)
        {
            return;
        }
        Logger.Info(TAG, $"args.Location:{args.Location}");
        var selectedItem = _map.Items.FirstOrDefault(i => i.IsSelected);
        if (selectedItem != null)
        {
            float x = (float)(selectedItem.Location.X - args.Delta.X * Density / ScaleValueX);
            float y = (float)(selectedItem.Location.Y - args.Delta.Y * Density / ScaleValueY);
            selectedItem.Location = new System.Drawing.PointF(x, y);
        }
        else
        {
            TranslateTo(args.Delta);
        }
    }
    /// <summary>
    /// The released item is also moved to the end of the list, so it stays on top.
    /// </summary>
    protected override void OnReleased()
    {
        base.OnReleased();
        Logger.Info(TAG, "");
        UnselectItem();
    }


    /// <summary>
    /// Only one item can be selected; every other item is cleared before the hit item is marked and
    /// moved to the end of the list.
    /// </summary>
    void SelectItem(PointF point)
    {
        var findResult = GetItemAndModuleFromPoint2(point);
        var item = findResult.Item1;
        if (item == null)
        {
            return;
        }
        foreach (var i in _map.Items)
        {
            if (i != item)
            {
                i.IsSelected = false;
            }
        }
        item.IsSelected = true;
        BringToFront(item);
        InvalidateSurface();
    }
    void UnselectItem()
    {
        var item = _map.Items.FirstOrDefault(i => i.IsSelected);
        if (item == null)
        {
            return;
        }
        item.IsSelected = false;
        BringToFront(item);
    }
    /// <summary>
    /// Removing and then appending the item makes DrawTargets draw it last, on top of the others.
    /// </summary>
    void BringToFront(TargetMapItem item)
    {
        _map.Items.Remove(item);
        _map.Items.Add(item);
    }

    /// <summary>
    /// Locations are stored in map coordinates and turned into screen points with ToDisplay; the
    /// selected item gets the accent outline colour and all others get transparent.
    /// </summary>
    void DrawTargets(SKCanvas canvas)
    {
        foreach (var item in _map.Items)
        {
            SKPoint loc = ToDisplay(new PointF(item.Location.X, item.Location.Y));
            var ctx = new MapDrawContext(canvas, _map.Modules, ICON_SIZE, ScaleValueX, ScaleValueY);
            var target = DataService.Instance.FindTarget(t => t.UniqueId == item.TargetId);
            Color color = item.IsSelected ? SelmerelColors.AccentColor : Colors.Transparent;
            MapDraw.DrawTarget(ctx, target, loc, color);
        }
    }
    /// <summary>
    /// Lines are drawn well past the canvas, from minus one to three canvas sizes, so the grid
    /// still fills the view after panning. Landscape uses a 50 step vertical count and a tenfold
    /// horizontal step, portrait uses 25 and fourfold; for a landscape canvas 1000 high, horizontal
    /// lines fall 200 apart, starting at -800.
    /// </summary>
    void DrawGrid(SKCanvas canvas)
    {
        SKPaint paint = new SKPaint();
        paint.Color = SKColors.White.WithAlpha(80);
        paint.StrokeWidth = 2;
        paint.StrokeCap = SKStrokeCap.Round;

        float canvasWidth = CanvasWidth;
        float canvasHeight = CanvasHeight;
        int baseCellSize = 50;
        int baseCellsPerRow = baseCellSize / (canvasWidth > canvasHeight ? 1 : 2);
        // horisontal lines
        for (int i = 1; i < baseCellSize; i++)
        {
            float y = -canvasHeight + canvasHeight / baseCellSize * i * (canvasWidth > canvasHeight ? 10 : 4);
            var left = ToDisplay(new(-canvasWidth, y));
            var right = ToDisplay(new(canvasWidth * 2 + canvasWidth, y));
            canvas.DrawLine(new(left.X, left.Y), new(right.X, right.Y), paint);
            if (i < baseCellsPerRow)
            {
                // vertical lines
                float x = -canvasWidth + canvasWidth / baseCellsPerRow * i * 4;
                var top = ToDisplay(new(x, -canvasHeight));
                var bottom = ToDisplay(new(x, canvasHeight * 2 + canvasHeight));
                canvas.DrawLine(new(top.X, top.Y), new(bottom.X, bottom.Y), paint);
            }
        }
    }
    (TargetMapItem, TargetMapModuleType) GetItemAndModuleFromPoint2(PointF point)
    {
        var modules = _map.Modules;
        var cnt = modules.Count;
        foreach (var item in _map.Items)
        {
            SKRect bounds = new SKRect(item.Location.X, item.Location.Y, item.Location.X + ICON_SIZE * cnt, item.Location.Y + 120);
            if (point.X >= bounds.Left && point.X <= bounds.Right && point.Y >= bounds.Top && point.Y <= bounds.Bottom)
            {
                var w = bounds.Width;
                // The horizontal offset picks the module cell: with 4 modules and a 384 wide box,
                // x offset 200 gives cell 2. A point on the right edge would give 4, so the index
                // is capped at the last cell.
                int idx = Math.Min((int)((point.X - bounds.Left) * cnt / w), cnt - 1);
                TargetMapModuleType target = modules[idx];
                return (item, target);
            }
        }
        return (null, 0);
    }

    /// <summary>
    /// A target already on the map is not added twice and keeps its old position; the view still
    /// redraws and the maps are saved either way.
    /// </summary>
    public void AddTarget(ITarget target, PointF location)
    {
        var newItem = _map.Items.FirstOrDefault(i => i.TargetId == target.UniqueId);
        if (newItem == null)
        {
            newItem = new TargetMapItem(target);
            newItem.Location = new System.Drawing.PointF(location.X, location.Y);
            _map.Items.Add(newItem);
        }
        InvalidateSurface();
        MapService.Instance.Save();
    }
    /// <summary>
    /// The maps are saved and redrawn even when the target was not on this map.
    /// </summary>
    public void RemoveTarget(ITarget target)
    {
        var newItem = _map.Items.FirstOrDefault(i => i.TargetId == target.UniqueId);
        if (newItem != null)
        {
            _map.Items.Remove(newItem);
        }
        InvalidateSurface();
        MapService.Instance.Save();
    }
}
