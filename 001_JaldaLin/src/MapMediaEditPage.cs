/*
 * Lets the user set the opacity of a photo and rotate it, then saves the result as a PNG and
 * returns its path through GetEditedImage. The bitmap is decoded off the UI thread when the page
 * appears, and the Rotate and Done toolbar items are added only after decoding. Each repaint draws
 * the bitmap stretched over the canvas with an alpha taken from the slider and keeps a snapshot in
 * _image; Done encodes that snapshot rather than the bitmap. Leaving the page without saving
 * completes the task with null.
 */
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class MapMediaEditPage : ContentPage {

    private readonly SKCanvasView _canvas;
    private SKBitmap _bitmap;
    private SKImage _image;
    /// <summary>
    /// Completed once, with the saved file path or with null, and awaited by callers through
    /// GetEditedImage.
    /// </summary>
    private readonly TaskCompletionSource< string> _tcs;
    private readonly string _path;
    private Grid _grid;
    private readonly Slider _slider;
    private bool _saving;

    public MapMediaEditPage(string path) {
        BackgroundColor = Colors.Black;
        _tcs = new TaskCompletionSource< string>();
        _path = path;
        _canvas = new SKCanvasView();
        _canvas.PaintSurface += PaintSurfaceHandler;
        // Slider range 1..255 with a start of 127; its value is cast to the byte alpha of the
        // paint used for the bitmap.
        _slider = new Slider(1, 255, 127);
        _slider.ValueChanged += OpacityChangedHandler;
        _grid =  new Grid {
            RowSpacing = 0,
            RowDefinitions =  {
                new RowDefinition {
                    // The canvas sits in an Auto row between two Star rows, so it is centred
                    // vertically; the slider sits in row 3 above a fixed 40-unit row.
                    Height = GridLength.Star,
                },
                new RowDefinition {
                    Height = GridLength.Auto,
                },
                new RowDefinition {
                    Height = GridLength.Star,
                },
                new RowDefinition {
                    Height = GridLength.Auto,
                },
                new RowDefinition {
                    Height = (GridLength) 40,
                }
            },
        };
            
        _grid.Children_Add(_canvas, 0, 1);
        _grid.Children_Add(_slider, 0, 3);
        Content = _grid;
    }

    protected override void OnAppearing() {
        base.OnAppearing();
        LoadBitmap();
    }

    protected override void OnDisappearing() {
        base.OnDisappearing();
        // OnDisappearing also runs when another page is pushed on top, so cleanup happens only
        // once this page has left the stack and no save is under way.
        if (!_saving && !Navigation.NavigationStack.Contains(this)) {
            _tcs.TrySetResult(null);
            _bitmap?.Dispose();
            _bitmap = null;
            _image?.Dispose();
            _image = null;
        }
    }

    private void OpacityChangedHandler(object sender, ValueChangedEventArgs e) {
        _canvas.InvalidateSurface();
    }

    private void LoadBitmap() {
        Task.Run(() => {
            _bitmap = SKBitmap.Decode(_path);
            Device.InvokeOnMainThreadAsync(() => {
                UpdateCanvasHeight();
                ToolbarItems.Add(new ToolbarItem {
                    Text = "Rotate",
                    Command = new Command(RotateHandler),
                });
                ToolbarItems.Add(new ToolbarItem {
                    Text = "Done",
                    Command = new Command(DoneHandler)
                });
            });
        });
    }

    public Task< string> GetEditedImage() {
        return _tcs.Task;
    }

    private async void DoneHandler() {
        // Guards against repeated taps and against a tap before the first paint has produced a
        // snapshot.
        if (_saving || _image == null) {
            return;
        }
        // Setting _saving before PopAsync stops OnDisappearing from completing the task with null
        // and disposing the bitmaps during the pop.
        _saving = true;
        // A new GUID name each time, so earlier saved images are not overwritten.
        var destination = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, $"{Guid.NewGuid()}.png");
        using (var image = _image) 
        using (var data = image.Encode(SKEncodedImageFormat.Png, 80))
        using (var fileStream = File.OpenWrite(destination)) {
            data.SaveTo(fileStream);
        }
        await Navigation.PopAsync();
        _tcs.TrySetResult(destination);
        _bitmap.Dispose();
    }

    private void RotateHandler() {
        var oldBitmap = _bitmap;
        // The rotated copy is created before the old bitmap is disposed, because Rotate reads from
        // it.
        _bitmap = Rotate(_bitmap);
        oldBitmap.Dispose();
        UpdateCanvasHeight();
        _canvas.InvalidateSurface();
    }

    private void PaintSurfaceHandler(object sender, SKPaintSurfaceEventArgs e) {
        if (_bitmap == null) {
            return;
        }
        // Clear is needed because the low slider alpha leaves the bitmap partly transparent.
        e.Surface.Canvas.Clear();
        using (var paint = new SKPaint()) {
            paint.Color = new SKColor(0, 0, 0, (byte) _slider.Value);
            e.Surface.Canvas.DrawBitmap(_bitmap, e.Info.Rect, paint);
        }
        _image?.Dispose();
        // The snapshot reflects exactly what is on screen, including the chosen opacity, and
        // replaces the previous one.
        _image = e.Surface.Snapshot();
    }

    private SKBitmap Rotate(SKBitmap bitmap) {
        // Width and height swap. Translating by the new width and then rotating 90 degrees maps
        // source (x, y) to (W - y, x); a 400x300 image becomes 300x400.
        var bmp = new SKBitmap(bitmap.Height, bitmap.Width);
        using (var canvas = new SKCanvas(bmp)) {
            canvas.Translate(bmp.Width, 0);
            canvas.RotateDegrees(90);
            canvas.DrawBitmap(bitmap, 0, 0);
        }
        return bmp;
    }

    private void UpdateCanvasHeight() {
        var width = _canvas.Width;
        // Keeps the bitmap's aspect ratio: canvas width 360 with a 400x300 bitmap gives a height
        // of 270.
        _canvas.HeightRequest = width * ((double) _bitmap.Height / _bitmap.Width);
    }

}
