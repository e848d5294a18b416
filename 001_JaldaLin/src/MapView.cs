/*
 * Shows one TargetMap as a grid: a toolbar across the top row, the side bar in the left column,
 * and the canvas, background toolbar and hide button stacked in the right cell, with a drag
 * overlay spanning the whole bottom row. Touches from the host page go to MapDragging, whose
 * events carry a target from the side bar onto the canvas or take it off again. _mode is a small
 * state machine: Normal is locked, Unlocked lets the canvas edit targets, EditBackground shows the
 * opacity toolbar and blocks dragging. Background changes are applied to the canvas as they happen
 * and are copied back to the map model only when Done is pressed.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;

namespace JaldaLin;

public class MapView : Grid
{
    private const    string     TAG = nameof(MapView);
    private readonly TargetMap  _map;
    private readonly MapOverlay _overlay;
    private readonly MapSideBar _sideBar;
    private readonly MapDragging _dragging;
    private readonly TargetsCanvasView _canvas;
    private readonly CanvasGrid        _canvasGrid;
    private readonly Grid              _backgroundToolbar;

    /// <summary>
    /// Nullable because CreateMapToolbarView assigns it rather than the constructor body; it is set
    /// before the first SetMode call.
    /// </summary>
    private SelmerelImageButton? _lockButton;
    private readonly SelmerelButton _hideButton;

    private MapViewMode _mode;

    public static readonly BindableProperty TitleProperty =
        BindableProperty.Create(
            nameof(Title), typeof(string), typeof(MapView),
            propertyChanged: null);

    public string Title
    {
        get { return (string)GetValue(TitleProperty); }
        set { SetValue(TitleProperty, value); }
    }

    public MapView(TargetMap map)
    {
        _map          = map;
        RowSpacing    = 0;
        Padding       = 0;
        ColumnSpacing = 0;
        RowDefinitions = new()
                         {
                             new() { Height = SelmerelSizes.StandardHeight },
                             new() { Height = GridLength.Star },
                         };
        ColumnDefinitions = new()
                            {
                                new() { Width = GridLength.Auto },
                                new() { Width = GridLength.Star },
                            };
        Title   = _map.Name;
        _canvas = new TargetsCanvasView(map);
        _canvasGrid = new CanvasGrid(_canvas)
                     {
                         VerticalOptions = LayoutOptions.Fill
                     };
        _overlay = new MapOverlay();

        // Must run before SetMode below, which dereferences _lockButton.
        var toolbar  = CreateMapToolbarView();
        _backgroundToolbar = CreateBackgroundToolbarView();
        _hideButton = new SelmerelButton(false)
                           {
                               HorizontalOptions = LayoutOptions.Start,
                               VerticalOptions   = LayoutOptions.End,
                               Padding           = new Thickness(8, 0),
                               Text              = "<<",
                           };

        _hideButton.Clicked += OnHideButtonClickedHandler;

        this.Children_Add(toolbar, 0, 0);
        Grid.SetColumnSpan(toolbar, 2);
        // The background toolbar is added after the canvas so it draws over it, pinned to the
        // bottom of the same cell by its End alignment.
        this.Children_Add(_canvasGrid, 1, 1);
        this.Children_Add(_backgroundToolbar, 1, 1);
        _sideBar = new MapSideBar();
        this.Children_Add(_sideBar, 0, 1);
        // The overlay goes in after the side bar and canvas so a dragged target is drawn above
        // both.
        this.Children_Add(_overlay, 0, 1);            Grid.SetColumnSpan(_overlay, 2);
        // Added last, the hide button stays above the overlay in the canvas cell.
        this.Children_Add(_hideButton,   1, 1);

        _dragging = new  MapDragging(this);
        _dragging.BeginDragging += BeginDraggingHandler;
        _dragging.Dragging      += DraggingHandler;
        _dragging.EndDragging   += EndDraggingHandler;
        _dragging.UnUseTarget   += DraggingUnUseTargetHandler;

        LoadBackground();
        SetMode(MapViewMode.Normal);
    }

    public void Refresh()
    {
        // Dispatches to the main thread, so callers on any thread can ask for a refresh.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            _sideBar.Refresh();
            _canvas.InvalidateSurface();
        });
    }

    private void OnHideButtonClickedHandler(object? sender, EventArgs e)
    {
        _sideBar.IsVisible = !_sideBar.IsVisible;
        // The button text doubles as the remembered side-bar state, which SetMode reads back.
        _hideButton.Text   = _sideBar.IsVisible ? "<<" : ">>";
    }

    private void SetMode(MapViewMode mode)
    {
        var editBackground = mode == MapViewMode.EditBackground;
        _backgroundToolbar.IsVisible = editBackground;
        _canvasGrid.EditBackground   = editBackground;
        _hideButton.IsVisible        = !editBackground;
        // Leaving background edit restores the side bar only if the user had not hidden it, since
        // "<<" means it was shown.
        _sideBar.IsVisible           = !editBackground && _hideButton.Text == "<<";

        var isUnlocked = mode == MapViewMode.Unlocked;
        _canvas.Unlocked = isUnlocked;
        // The lock button is selected and shows the unsecure image exactly when the mode is
        // Unlocked.
        _lockButton!.IsSelected = isUnlocked;
        _lockButton.ImageName   = isUnlocked ? "ic_action_unsecure.png" : "ic_action_secure.png";

        _mode = mode;
    }

    public bool CanTouch(double x, double y)
    {
        var result = _dragging.CanTouch(x, y);
        return result;
    }

    public void GlobalTouchHandler(TouchActionType type, double x, double y)
    {
        Logger.Info(TAG, $"type:{type}, x:{x}, y:{y}");
        _dragging.GlobalTouchHandler(type, x, y);
    }

    private void BeginDraggingHandler(ITarget target, double x, double y)
    {
        // No dragging while the background is being edited.
        if (_mode == MapViewMode.EditBackground)
        {
            return;
        }

        // Starting a drag from the locked state unlocks the map first, so the canvas accepts the
        // drop.
        if (_mode == MapViewMode.Normal)
        {
            SetMode(MapViewMode.Unlocked);
        }

        // The side bar stays disabled until EndDraggingHandler re-enables it.
        _sideBar.IsEnabled = false;
        _overlay.BeginDragging(target, x, y);
    }

    private void DraggingHandler(double x, double y, bool droppable)
    {
        _overlay.OnDragging(x, y, droppable);
    }

    private void EndDraggingHandler(bool droppable)
    {
        // Re-enabled before the early return, so the side bar comes back even when the drop is
        // rejected.
        _sideBar.IsEnabled = true;
        var result = _overlay.EndDragging();
        if (result.Item1 == null || !droppable)
        {
            return;
        }
        // The overlay gives the drop point in its own coordinates; adding the overlay's page
        // position and subtracting the canvas's makes it canvas-local. For example overlay at
        // (0,50), point (120,200) and canvas at (80,50) give page (120,250) and local (40,200),
        // which FromDisplay then turns into map coordinates.
        var point  = result.Item2;
        var locationCanvas = UIUtils.GetLocationOnPage(_canvas);
        var locationOverlay = UIUtils.GetLocationOnPage(_overlay);
        var newX = locationOverlay.X + point.X;
        var newY = locationOverlay.Y + point.Y;
        var local = new Point(newX - locationCanvas.X,newY - locationCanvas.Y);
        var mapPoint = _canvas.FromDisplay(local);

        var target = result.Item1;
        _canvas.AddTarget(target, mapPoint);
        _sideBar.Refresh();
    }

    private void DraggingUnUseTargetHandler(ITarget target)
    {
        Logger.Info(TAG, $"target:{target}");
        // Targets are not removed while the background is being edited.
        if (_mode == MapViewMode.EditBackground)
        {
            return;
        }
        _canvas.RemoveTarget(target);

        _sideBar.Refresh();
    }

    private void BackCommandHandler()
    {
        // Clears the selected map, which is how the back button leaves this view.
        MapService.Instance.SelectMap(null);
    }
    public void Invalidate()
    {
        _canvasGrid.Invalidate();
        _canvas.InvalidateSurface();
    }
    private void LoadBackground()
    {
        // A map with no background keeps the canvas default and skips the copy below.
        if (_map.Background is null)
            return;
        try
        {
            _canvas.MapBackground = _map.Background;
            UpdateBackgroundFromModel();
        }
        catch (Exception e)
        {
            Logger.Error(TAG, e);
        }

    }

    /// <summary>
    /// Assumes _map.Background is non-null; LoadBackground checks that before calling.
    /// </summary>
    private void UpdateBackgroundFromModel()
    {
        var source = _map.Background;
        var target = _canvas.MapBackground;
        target.Rotation     = source.Rotation;
        target.Opacity      = source.Opacity;
        target.Scale        = source.Scale;
        target.TranslationX = source.TranslationX;
        target.TranslationY = source.TranslationY;
    }

    /// <summary>
    /// Writes the canvas transform back into the model; nothing is written when the map has no
    /// background.
    /// </summary>
    private void UpdateBackgroundToModel()
    {
        var target = _map.Background;
        if (target is null)
            return;
        var source = _canvas.MapBackground;
        target.Rotation     = source.Rotation;
        target.Opacity      = source.Opacity;
        target.Scale        = source.Scale;
        target.TranslationX = source.TranslationX;
        target.TranslationY = source.TranslationY;
    }

    public async void TabEditHandler()
    {
        var actionSheet = SelmerelNavigation.Current.CreateActionSheet()
                                                  .SetTitle("Options")
                                                  .AddCancel()
                                                  .AddItem("Edit map name", EditMapName)
                                                  .AddItem("Map options",   EditMapOptions);
        // "Edit background" is offered only when that mode is not already active.
        if (_mode != MapViewMode.EditBackground)
        {
            actionSheet.AddItem("Edit background", () =>
            {
                SetMode(MapViewMode.EditBackground);
            });
        }
        actionSheet.AddDestruction("Delete map", MapService.Instance.DeleteSelectedMap);
        var result = await actionSheet.Display();
    }

    private async void EditMapName()
    {
        var name = await MapTools.GetName(_map.Name);
        // Null from a cancelled popup and an empty entry both leave the name unchanged.
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        _map.Name = name;
        MapService.Instance.Save();
        // Setting Title updates the toolbar label bound to TitleProperty.
        Title = name;
    }

    private async void EditMapOptions()
    {
        var popup = new MapOptionsPopup(_map)
        {
            Title = "Options".TODO()
        };
        await SelmerelNavigation.Current.ShowPopup(popup);
        // Redraws after the popup closes whatever its result, so changed options show at once.
        _canvas.InvalidateSurface();
    }
    /// <summary>
    /// Toggles only between Normal and Unlocked; in EditBackground a press changes nothing.
    /// </summary>
    private void LockHandler()
    {
        if (_mode == MapViewMode.Normal)
        {
            SetMode(MapViewMode.Unlocked);
        }
        else if (_mode == MapViewMode.Unlocked)
        {
            SetMode(MapViewMode.Normal);
        }
    }

    private Grid CreateMapToolbarView()
    {
        var backButton = new SelmerelImageButton
                         {
                             HeightRequest = SelmerelSizes.StandardHeight,
                             WidthRequest = SelmerelSizes.StandardHeight,
                             HorizontalOptions = LayoutOptions.Start,
                             VerticalOptions   = LayoutOptions.Center,
                             BackgroundColor   = SelmerelColors.DefaultBackgroundColor,
                             Source            = ResourceHelper.GetImageSource("navigation_previous_item.png")
                         };
        backButton.Clicked += BackCommandHandler;
        var title = new SelmerelLabel {
                                        VerticalOptions      = LayoutOptions.Center,
                                        HorizontalOptions    = LayoutOptions.Fill,
                                        HorizontalTextAlignment = TextAlignment.Center,
                                    }.Bind(Label.TextProperty, TitleProperty.PropertyName, source: this);
        _lockButton = new SelmerelImageButton
                     {
                         UnselectedColor   = SelmerelColors.DefaultBackgroundColor,
                         ImageName         = "ic_action_secure.png",
                         HorizontalOptions = LayoutOptions.End
                     };
        _lockButton.Clicked += LockHandler;

        var toolbar = new Grid
                    {
                        BackgroundColor = SelmerelColors.DefaultBackgroundColor,
                        Padding = 0,
                        ColumnSpacing = 10,
                        HorizontalOptions = LayoutOptions.Fill,
                    };
        toolbar.Children_Add(backButton, 0, 0);
        toolbar.Children_Add(title, 1, 0);
        toolbar.Children_Add(_lockButton, 2, 0);
        return toolbar;
    }

    private Grid CreateBackgroundToolbarView()
    {
        var opacityLabel  = new SelmerelLabel { Text = "Opacity".TODO(), VerticalTextAlignment = TextAlignment.Center };
        var opacitySlider = new CustomSlider
                            {
                                Minimum           = 0.0f,
                                Maximum           = 1.0f,
                                Value             = _map.Background?.Opacity ?? 0,
                                HorizontalOptions = LayoutOptions.Fill
                            };
        opacitySlider.ValueChanged
                    += (sender, value) =>
                       {
                           // Slider changes reach only the canvas background here; the model is
                           // updated when Done is pressed.
                           if (_canvas.MapBackground is not null)
                           {
                               _canvas.MapBackground.Opacity = value;
                               _canvas.InvalidateSurface();
                           }

                       };
        var doneButton = new SelmerelButton(false)
                         {
                             Padding = new Thickness(10, 0),
                             VerticalOptions = LayoutOptions.Center,
                             BackgroundColor   = SelmerelColors.DefaultBackgroundColor,
                             Text = "Done",
                         };
        doneButton.Clicked += (_, _) =>
        {
            // Copies the edited transform into the model before leaving edit mode.
            UpdateBackgroundToModel();
            SetMode(MapViewMode.Normal);
        };

        var toolbar = new Grid
                      {
                          BackgroundColor = SelmerelColors.DefaultBackgroundColor,
                          IsVisible       = true,
                          HorizontalOptions = LayoutOptions.Fill,
                          VerticalOptions = LayoutOptions.End,
                          ColumnDefinitions =
                          [
                              new ColumnDefinition {Width = GridLength.Auto},
                              new ColumnDefinition {Width = GridLength.Star},
                              new ColumnDefinition {Width = GridLength.Auto},
                          ],
                          Padding = 0,
                          ColumnSpacing = 10,
                      };
        toolbar.Children_Add(opacityLabel, 0, 0);
        toolbar.Children_Add(opacitySlider, 1, 0);
        toolbar.Children_Add(doneButton, 2, 0);

        return toolbar;
    }
}
