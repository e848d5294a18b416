/*
 * Hosts the program editor: a scrolling grid of editor elements bound to
 * DataService.Instance.EditorProgram, with the tab as the hub those elements call back into. An
 * element's change goes to OnProgramUpdated, which marks the program as not a tile and refreshes
 * every other element. Sending to the device goes either through the program and layer throttlers
 * or straight to CoreService. Layer edits first pass OnStartLayerChange, which replaces a Saved
 * layer with an editable copy, and then OnLayerChanged, which sends the changed parameter and
 * queues a save. Layers are created, warned about and kept on save only when the effect id is 999,
 * and at most one layer editor row exists at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;

namespace JaldaLin
{
	public class EditorTab : CoreTab, IEditor, INavigationEditorElement
	{
		public IProgram Program => DataService.Instance.EditorProgram;

		public void GlobalTouchHandler(TouchActionType type, double x, double y)
		{
			var colorWheel = UIUtils.Find<ColorWheelView>(this).FirstOrDefault();
			colorWheel?.GlobalTouchHandler(type, x, y);
		}

		public void SetScrollable(bool scrollable)
		{
			_scrollView.Scrollable = scrollable;
		}

		private readonly ProgramEffectUpdater _programEffectUpdater;
		private readonly ProgramTransmitThrottler _programTransmitThrottler;
		private readonly ProgramTransmitThrottler _fullProgramTransmitThrottler;
		private readonly LayerTransmitThrottler _layerTransmitThrottler;
		private readonly LayerSaveThrottler _layerSaveThrottler;
		private readonly List<LayerElement> _layerElements = new List<LayerElement>();
		private readonly List<EditorElement> _elements;
		private readonly ProgramNameElement _programNameElement;
		private readonly EffectGroupSelectorElement _effectGroupSelectorElement;
		private readonly EffectNameElement _effectNameElement;
		private readonly EffectSelectorElement _effectSelectorElement;
		private readonly EffectEditorElement _effectEditorElement;
		private readonly LayerDebugElement _layersDebugElement;
		private CancellationTokenSource _programForEditorChangedCts = new CancellationTokenSource();

		private readonly FadeElement _fadeElement;
		private readonly ElementGrid _elementGrid;
		private readonly CustomScrollView _scrollView;
		private readonly Grid _grid;
		private readonly ToolbarButton _saveButton;

		private bool _isAppeared;

		private bool _isEffectSelectedByUser;

		public bool IsEffectInGroupSelectedByUser
		{
			get => _isEffectSelectedByUser;
			set
			{
				// The effect name element is refreshed only when the value actually changes, so
				// setting the same value again costs nothing.
				if (_isEffectSelectedByUser == value)
					return;
				_isEffectSelectedByUser = value;
				_effectNameElement.OnProgramUpdated();
			}
		}

		public double AbsoluteY => UIUtils.GetLocationOnPage(this, null).Y;

		double IEditor.Height => base.Height;

		/// <summary>
		/// Declared async void, so callers never wait. The group selector icons are re-rendered 100
		/// ms after the effect selector icons.
		/// </summary>
		public async void ColorUpdated()
		{
			_effectSelectorElement.RenderIcons();

			await Task.Delay(100);

			_effectGroupSelectorElement.RenderIcons();
		}

		private readonly Grid mainlayout;

		/// <summary>
		/// Any resize closes the colour selector, the opened layer and the layer editor.
		/// ToggleEditor takes a new editor's width from the Width at the time it opens.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			if (UIUtils.FindChild(this, "ColorSelectorView") is ColorSelectorView)
			{
				_effectEditorElement?.HideColorSelector();
			}

			var layer = _layerElements.FirstOrDefault(x => x.IsOpened);
			layer?.Hide();

			RemoveLayerEditor();
		}

		public EditorTab()
		{
			_programEffectUpdater = new ProgramEffectUpdater(this);
			_programTransmitThrottler = new ProgramTransmitThrottler(this, false);
			_fullProgramTransmitThrottler = new ProgramTransmitThrottler(this, true);
			_layerTransmitThrottler = new LayerTransmitThrottler(200);
			_layerSaveThrottler = new LayerSaveThrottler();

			_elementGrid = new ElementGrid(100, 2, 5) { Padding = new Thickness(4, 0) };
			_grid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0,
				StyleId = "grid111"
			};

			// mainlayout holds the scroll view in cell 0,0. AddView stacks overlays in that same
			// cell, above the scroll view and outside the scrolled content.
			mainlayout = new Grid(){IsClippedToBounds = true};
			ViewExtensions.Children_Add(_grid, _elementGrid, 0, 0);
            _scrollView = new CustomScrollView
			{
				AutomationId = "editor_main_scroll",
				Content = _grid,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never
			};

            ViewExtensions.Children_Add(mainlayout, _scrollView, 0, 0);
            Content = mainlayout;

            _programNameElement = new ProgramNameElement(0, this);
			_effectGroupSelectorElement = new EffectGroupSelectorElement(1, this);
			_effectNameElement = new EffectNameElement(2, this);
			_effectSelectorElement = new EffectSelectorElement(3, this);
			_effectEditorElement = new EffectEditorElement(4, this);
			_layersDebugElement = new LayerDebugElement(30, this);
			_fadeElement = new FadeElement(41, this);

			// The numbers are row indexes in _elementGrid. Rows 5 to 28 are filled by the layer
			// loop below, and AddLayerElement at 29 sits right after them.
			_elements = new List<EditorElement>
			{
				_programNameElement,
				_effectGroupSelectorElement,
				_effectNameElement,
				_effectSelectorElement,
				_effectEditorElement,
				new AddLayerElement(29, this),
				_layersDebugElement,
				new LayersSeparatorElement(Localization.Current.todo_global_parameters, 31, this),
				new ChaserSeparatorElement(Localization.Current.editor_chaser_title, 32, this),
				new EmphasisElement(33, this),
				new SoftnessElement(34, this),
				new AutoBpmElement(35, this),
				new ChaserSeparatorElement(Localization.Current.editor_chaser_movement, 36, this),
				new FadeInElement(37, this),
				new FadeInSpeedElement(38, this),
				new SpeedElement(39, this),
				_fadeElement,
				new StrobeElement(42, this),
				new BrightnessElement(44, this),
				new FlashElement(45, this)
			};

			// Add layers
			int layerIndex = 0;
			// Creates eight layer elements at rows 5, 8, …, 26, each owning a block of three rows,
			// and ToggleEditor places a layer's editor at ElementIndex + 2 inside that block.
			// Entry i of _layerElements is layer slot i, which SaveButtonClickedHandler relies on.
			for (int layerElementIndex = 5; layerElementIndex < 29; layerElementIndex += 3)
			{
				var layerElement = new LayerElement(layerElementIndex, layerIndex++, this);
				_layerElements.Add(layerElement);
				_elements.Add(layerElement);
			}

			_saveButton = new ToolbarButton("toolbar_ic_action_save.png", false) { IsVisible = false };
			_saveButton.Clicked += SaveButtonClickedHandler;
		}

		void INavigationEditorElement.OnProgramForEditorChanged()
		{
			// The token source is passed by ref so Throttling.Run can replace it on each call. The
			// work itself is OnProgramForEditorChangedThrottled.
			Throttling.Run(1000, ref _programForEditorChangedCts, OnProgramForEditorChangedThrottled);
		}

		public void OnProgramForEditorChangedThrottled()
		{
			// Runs on the main thread because the refresh touches views.
			MainThread.BeginInvokeOnMainThread(() =>
			{
				try
				{
					_effectEditorElement.HideColorSelector();
					UpdateProgramFromDataService();
				}
				catch
				{
				}
			});
		}

		public override IEnumerable<SelmerelImageButton> GetToolbarButtons()
		{
			yield return _saveButton;
		}

		private void UpdateProgramFromDataService()
		{
			_fadeElement.Reset();

			_saveButton.IsVisible = CanSave();

			_effectGroupSelectorElement?.UpdateLayerIcon();

			// The throttlers are pointed at the current program before OnProgramUpdated runs,
			// because that call can add a layer through AddLayer, which sends via
			// _layerTransmitThrottler.
			_layerTransmitThrottler.Program = Program;
			_layerSaveThrottler.Program = Program;

			if (Program.EffectId == 999 && Program.Layers.Count == 0)
				Debugger.Break();

			DataService.Instance.FreeNotUsedLayers();

			OnProgramUpdated();

			var editingLayer = _layerElements.FirstOrDefault(x => x.Editing);
			// Closes any layer element still in editing mode after the refresh.
			editingLayer?.Hide();
		}

		public bool CanSave()
		{
			// Each rule below hides the save button; all of them must pass for it to show.
			if (Program == null)
				return false;

			// Cannot save selected program since it is already there
			if (Program.Id == 0)
				return false;

			// If program is opened from TEM (TEM tab) - disable save button
			if (Program.IsOpenedFromTEM)
				return false;

			if (DataService.Instance.EditedScene != null)
				return false;


			return true;
		}

		public override void OnTabSelected()
		{
			base.OnTabSelected();

			// Set before SetLayersBroadcastingWarning, which enables the warning only while
			// _isAppeared is true.
			_isAppeared = true;

			_effectGroupSelectorElement.IsVisible = true;

			if (Program != null)
			{
				SetLayersBroadcastingWarning(true);

				// Some background operations can update it without updating editor, so check this added - shows 'all colors' bug#1416
				_programNameElement.UpdateFromSelectedIfNeeded(DataService.Instance.SelectedProgram);
			}
			else
			{
				// UpdateProgramFromDataService below dereferences Program, so a default program is
				// created first when none exists.
				DataService.Instance.CreateDefaultEditorProgram();
			}

			UpdateProgramFromDataService();

			if (DataService.Instance.TransmitProgramOnEditorAppear)
			{
				// One-shot flag: it is cleared before the full send, so the next selection does
				// not resend.
				DataService.Instance.TransmitProgramOnEditorAppear = false;
				TransmitFullProgram();
			}
		}

		public override void OnTabDeselected()
		{
			base.OnTabDeselected();

			_effectGroupSelectorElement.IsVisible = false;

			// With _isAppeared false, later warning requests from OnProgramUpdated stay disabled
			// until the tab is selected again.
			_isAppeared = false;

			try
			{
				SetLayersBroadcastingWarning(false);

				_effectEditorElement.EndEditing();
				_programNameElement.EndEditing();
			}
			catch (Exception ex)
			{
				Tiamat.ShitHappens(ex, null);
			}

		}

		protected override void OnDisappearing()
		{
		}

		protected override void OnAppearing()
		{
		}

		private void SaveButtonClickedHandler()
		{
			// Layers are kept only for effect 999; a program with any other effect is saved
			// without them.
			if (Program.EffectId != 999)
			{
				if (Program.Layers != null)
				{
					Program.Layers.Clear();
				}
			}

			// Marked as a tile for the save; the next OnProgramUpdated sets it back to false.
			Program.IsTile = true;

			// The editor program is copied into the selected program, and that copy is what gets
			// persisted and used to refresh the tiles.
			DataService.CloneProgramTo(Program, DataService.Instance.SelectedProgram, false);
            DataService.Instance.SavePrograms(new[] { DataService.Instance.SelectedProgram }, false);
			DataService.Instance.UpdateTilePrograms(DataService.Instance.SelectedProgram);

			// Force to save layers
			for (int i = 0; i < Program.Layers.Count; i++)
			{
				// Assumes layer i is shown by _layerElements[i]. Marking the layers Saved sends
				// the next edit of each one through OnStartLayerChange's copy path.
				_layerElements[i].Layer.State = LayerState.Saved;
			}
			DataService.Instance.SaveLayers(Program.Layers);
			
            SelmerelNavigation.Current.ShowTab(2);
            PassOnControl.OnImportantChanges();
		}

		public void RemoveElementControls(params View[] controls)
		{
			try
			{
				_elementGrid.RemoveElementControls(controls);
			}
			catch (Exception ex)
			{
				Tiamat.ShitHappens(ex, null);
			}
		}

		public void AddElementControls(int rowIndex, DoubleLabel label, params View[] controls)
		{
			_elementGrid.AddElementControls(rowIndex, label, controls);
		}

		public void AddElementControls(int rowIndex, params View[] controls)
		{
			_elementGrid.AddElementControls(rowIndex, controls);
		}

		public void AddElementControls(int rowIndex, double spacing, params View[] controls)
		{
			_elementGrid.AddElementControls(rowIndex, spacing, controls);
		}

		public void AddElementControls(int rowIndex, double spacing, DoubleLabel label, params View[] controls)
		{
			_elementGrid.AddElementControls(rowIndex, spacing, label, controls);
		}

		public void UpdateProgramEffect(int effectId)
		{
			_programEffectUpdater.UpdateEffect(effectId);
		}

		public void OnProgramUpdated(EditorElement sender = null)
		{
			// Any edit marks the program as not a tile; within this class only
			// SaveButtonClickedHandler sets it to true.
			Program.IsTile = false;

			if (Program.EffectId == 999)
			{
				if (Program.Layers.Count == 0)
				{
					// Effect 999 always keeps at least one layer. Passing false skips CallLayers
					// here.
					AddLayer(false);
				}
			}
			else
			{
				// Other effects have no layer rows, so an open layer editor is dropped.
				RemoveLayerEditor();
			}
			
			SetLayersBroadcastingWarning(true);

			// Iterates a snapshot because element callbacks can add or remove the layer editor in
			// _elements. The sender is skipped because it already reflects its own change.
			foreach (var element in _elements.ToArray())
			{
				if (element != sender)
				{
					element.OnProgramUpdated();
				}
			}

			var chaserConfig = new ChaserConfig(Program.RandomChaserConfig);
			var chasesColor = chaserConfig.GetColorTable() == 0;
			if ((Program.RandomChaserEnabled && chasesColor) || Program.EffectId == 15)
			{
				_effectEditorElement.HideColorSelector();
			}
		}

		public bool IsLastHighlightedLayer(ILayer layer)
		{
			// Highlighted means the layer is in the program and not blacked out. With layers 3 and
			// 7 highlighted, the distinct count is 2 and the result is false; with only layer 3,
			// the result is true for that layer alone.
			var layers = GetHighlightedLayers();
			var count = layers.Select(x => x.Id).Distinct().Count();
			return count == 1 && layers.First() == layer;
		}

		private IEnumerable<ILayer> GetHighlightedLayers()
		{
			return _layerElements
				.Where(x => x.Layer != null && Program.Layers.Contains(x.Layer.Id))
				.Select(x => x.Layer)
				.Where(x => !x.Blackout);
		}

		public async Task ScrollToControl(Element element = null)
		{
			if (element == null)
			{
				// With no element, the view scrolls back to the top.
				await _scrollView.ScrollToAsync(0, 0, false);
				return;
			}
			
			// Brings the element to the top edge, then steps back by two spacings and one standard
			// row height so the row above it is also in view.
			await _scrollView.ScrollToAsync(element, ScrollToPosition.Start, false);

			// Layer pickers weren't visible, fix for that
			await _scrollView.ScrollToAsync(0, _scrollView.ScrollY - SelmerelSizes.Spacing - SelmerelSizes.StandardHeight - SelmerelSizes.Spacing, false);
		}

		public async Task ScrollToControl(int index = 0)
		{
			// Sums the heights of the rows before index. For example, index 2 with rows of height
			// 100 and 60 scrolls to 160.
			var scrollDist = _elementGrid.RowDefinitions.Where(x => _elementGrid.RowDefinitions.IndexOf(x) < index).Sum(x => x.Height.Value);
			await _scrollView.ScrollToAsync(0, scrollDist, false);
		}

		public void TransmitFullProgram()
		{
			// Sends the whole program immediately, bypassing both throttlers.
			OnTransmitProgram(true, true);
		}

		public void TransmitProgramForChaserConfig()
		{
			// Full sends use their own throttler, separate from the one used for partial sends by
			// TransmitProgram.
			_fullProgramTransmitThrottler.Send();
		}

		public void TransmitProgramThrottled(bool sendFull)
		{
			// Sends straight to CoreService with the short-timed flag; no throttler is involved.
			OnTransmitProgram(sendFull, true);
		}

		public void TransmitProgram()
		{
			_programTransmitThrottler.Send();
		}

		private void OnTransmitProgram(bool sendFull, bool shortTimed)
		{
			CoreService.Current.SendProgramFromEditor(Program, sendFull, shortTimed);
		}

		public void HideOtherEditor(LayerElement layerElement)
		{
			// Only one layer element stays open; opening another hides the current one and drops
			// its editor.
			var editorLayer = _layerElements.FirstOrDefault(x => x.IsOpened);
			if (editorLayer != null && editorLayer != layerElement)
			{
				editorLayer.Hide();
				RemoveLayerEditor();
			}
		}

		public void ToggleEditor(LayerElement layerElement, LayerEditorType editorType)
		{
			// Layer has changed shouldn't have call for re-add on change
			var layerEditor = FindLayerEditor();
			// Pressing the same layer and editor type again closes the editor, while a different
			// pair replaces it.
			var alreadyHasEditor = layerEditor != null
				&& layerEditor.LayerElement == layerElement
				&& layerEditor.EditorType == editorType;

			RemoveLayerEditor();

			if (!alreadyHasEditor)
			{
				// The editor row sits two rows below its layer, inside the three-row block
				// reserved for that layer.
				var index = layerElement.ElementIndex + 2;
				LayerEditorElement layerEditorElement;
				var width = Width - 20;
				if (editorType == LayerEditorType.Effect)
				{
					layerEditorElement = new LayerEffectEditorElement(index, this, layerElement, width);
				}
				else
				{
					layerEditorElement = new LayerGeometryEditorElement(index, this, layerElement, width);
				}
				// Added to _elements so it takes part in the OnProgramUpdated fan-out and can be
				// found by FindLayerEditor.
				_elements.Add(layerEditorElement);
				layerEditorElement.OnProgramUpdated();

				_layersDebugElement?.UpdateWithLayer(layerElement.Layer);
			}
		}

		public bool AddLayer(bool withCall)
		{
			// With a null element there is nothing to copy, so this always returns true here.
			if (!OnStartLayerChange(null))
				return false;

			var layer = DataService.Instance.AddProgramLayer(Program);
			LayerParam[] tresholdParams =
			{
				LayerParam.Priority,
				LayerParam.StartNod,
				LayerParam.EndNod,
				LayerParam.StartDist,
				LayerParam.EndDist,
				LayerParam.StartOffset,
				LayerParam.EndOffset
			};

			// The new layer is announced as a reset followed by one edit for each threshold
			// parameter, after a SendNull on the throttler.
			_layerTransmitThrottler.SendNull();
			_layerTransmitThrottler.SendResetLayer(layer);
			foreach (var param in tresholdParams)
			{
				_layerTransmitThrottler.SendEditLayer(layer, param);
			}

			if (withCall)
			{
				// CallLayers saves the program and sends the call; OnProgramUpdated passes false
				// and skips it.
				CallLayers();
			}

			return true;
		}

		public void RemoveLayer(LayerElement layerElement)
		{
			if (!OnStartLayerChange(null))
				return;

			// The editor is removed before the layer is deleted, so it no longer points at that
			// layer.
			RemoveLayerEditor();

			DataService.Instance.RemoveProgramLayer(Program, layerElement.Layer);
			OnProgramUpdated();
			_layersDebugElement?.OnProgramUpdated();

			CallLayers();
		}

		public bool OnStartLayerChange(LayerElement layerElement)
		{
			var layer = layerElement?.Layer;
			// Copy-on-write: a Saved layer is replaced in the program by a new copy before it is
			// edited. Any other state, or a null element, is edited in place and returns true.
			if (layer != null && layer.State == LayerState.Saved)
			{
				var targetLayerId = layer.Id;

				// Create new layer from existing one and set new layer back to layer element to
				// associate it with the respect element
				layer = DataService.Instance.CopyProgramLayer(Program, layer);
				if (layer == null)
				{
					// The only failure path; callers abort their change when false comes back.
					SelmerelNavigation.Current.DisplayAlert("Unable to create layer copy");
					return false;
				}

				layerElement.OnProgramUpdated();
				var editorElement = FindLayerEditor();

				// The open editor is refreshed only if it belongs to this element, so that it
				// binds to the copy.
				if (editorElement != null && editorElement.LayerElement == layerElement)
				{
					editorElement.OnProgramUpdated();
				}

				_layerTransmitThrottler.SendNull();
				// Sends the copy together with the id of the layer it was made from.
				_layerTransmitThrottler.SendCopyLayer(layer, targetLayerId);
				CallLayers();
			}

			return true;
		}

		public void OnLayerChanged(ILayer layer, LayerParam parameter)
		{
			if (layer.State == LayerState.Saved)
				Debugger.Break();

			_effectGroupSelectorElement.UpdateLayerIcon();
			// Only the changed parameter is sent, and the save is queued through
			// _layerSaveThrottler by layer id.
			_layerTransmitThrottler.SendEditLayer(layer, parameter);

			LayersBroadcastStarter.StartAutomaticAfterOneMinute();

			_layersDebugElement?.UpdateWithLayer(layer);

			_layerSaveThrottler.Send(layer.Id);
		}

		public void HighlightLayer(LayerElement layerElement)
		{
			// Makes sure the layer is an editable copy first; the Blackout toggle then applies to
			// that copy.
			if (!OnStartLayerChange(layerElement))
				return;

			var layer = layerElement.Layer;
			layer.Blackout = !layer.Blackout;

			OnLayerChanged(layer, LayerParam.Highlight);
		}

		public LayerEditorElement FindLayerEditor()
		{
			if (_elements == null)
				return null;
			// ToggleEditor removes any existing editor before adding one, so the first match is
			// the only one.
			return _elements.FirstOrDefault(e => e is LayerEditorElement) as LayerEditorElement;
		}

		public LayerGeometryEditorElement FindLayerGeometryEditor(ILayer layer)
		{
			return _elements.FirstOrDefault(e =>
			{
				if (e is LayerGeometryEditorElement geometryEditorElement)
					return geometryEditorElement.LayerElement.Layer == layer;
				return false;
			}) as LayerGeometryEditorElement;
		}

		private void RemoveLayerEditor()
		{
			var editor = FindLayerEditor();
			if (editor == null)
				return;
			// Removed from _elements first, so fan-out no longer reaches it, and then told to
			// clean up through OnRemove.
			_elements.Remove(editor);
			editor.OnRemove();
		}

		private void SetLayersBroadcastingWarning(bool enabled)
		{
			// A request to enable is honoured only while the tab is shown and the effect is 999; a
			// request to disable always goes through.
			if (enabled)
				enabled = _isAppeared && Program.EffectId == 999;

			LayersBroadcastStarter.SetWarning(enabled);
		}

		private void CallLayers()
		{
			// Saves the program as the last one before asking the receiver to call the layers.
			DataService.Instance.SaveLastProgram(Program, null);
			_layerTransmitThrottler.SendCallLayers();
		}

		public void AddView(View view)
		{
			// Placed in mainlayout above the scroll view, so the view stays put while the content
			// scrolls.
			ViewExtensions.Children_Add(mainlayout, view, 0, 0);
			LayoutExtension.RaiseChild(mainlayout, view);
		}

		public void AddView2(View view)
		{
			// Placed in the scrolled grid instead, so the view moves with the content.
			ViewExtensions.Children_Add(_grid, view, 0, 0);
			LayoutExtension.RaiseChild(_grid, view);
		}
	}
}
