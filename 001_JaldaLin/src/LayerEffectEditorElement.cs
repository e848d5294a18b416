/*
 * Builds and runs the editor panel for one layer's lighting effect. A horizontally scrolling radio
 * group picks the effect, a brightness slider and a delete button stay fixed, and the parameter
 * rows between them are rebuilt each time the effect changes. Each edit goes through two steps: a
 * ValueChanging handler asks OnStartLayerChange and cancels the edit if it returns false, then a
 * ValueChanged handler writes the new values into the layer and reports each changed parameter
 * through OnLayerChanged. Parameter values are kept per effect in a dictionary, so switching back
 * to an effect restores what it had before.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin
{
    public class LayerEffectEditorElement : LayerEditorElement
    {
        /// <summary>
        /// Radio group of available effects; its old and new values drive the save, restore and
        /// rebuild in EffectValueChangedHandler.
        /// </summary>
        private LayerEffectRadioGroup _effect;
        private DoubleLabel _effectNameLabel;
        /// <summary>
        /// Last-known FxParam0 to FxParam3 for each effect the user has switched away from, keyed
        /// by that effect; it lives only as long as this editor.
        /// </summary>
        private Dictionary<LayerFx, LayerFxParams> _savedFxParams;
        private CustomSlider _brightnessSlider;
        private LayerControlPair<CustomSlider> _colorGradient_Speed;
        /// <summary>
        /// Nonzero speed to restore when the gradient leaves the stopped state; it is 255 when the
        /// layer starts with speed 0.
        /// </summary>
        private double _colorGradient_PreviousSpeedValue;
        private LayerDirectionView _colorGradient_Direction;


        /// <summary>
        /// Grid row numbers for each control. Rows FxParam0 through FxParam3 (5 to 9) hold the
        /// per-effect controls, and they are cleared as a block by the range 5 up to, but not
        /// including, Delete (10).
        /// </summary>
        private static class LayerEffectEditorElementIndex
        {
            public const int Header = 0;
            public const int Warning = 1;
            public const int EffectSelector = 2;
            public const int EffectName = 3;
            public const int Brightness = 4;
            public const int FxParam0 = 5;
            public const int FxParam1 = 6;
            public const int FxParam2 = 7;

            /// <summary>
            /// RandomColor places two checkboxes on rows 7 and 8 instead of one control on row 7,
            /// so FxParam2a and FxParam2b reuse row 7 and take row 8.
            /// </summary>
            public const int FxParam2a = FxParam2;
            public const int FxParam2b = FxParam2 + 1;
            public const int FxParam3 = 9;

            public const int Delete = 10;
        }


        public LayerEffectEditorElement(int elementIndex, IEditor editor,
                                        LayerElement layerElement, double width)
            : base(elementIndex, editor, layerElement, LayerEditorType.Effect, width)
        {
        }

        protected override void Initialize()
        {
            // Created here, before any effect change, so the first switch can store its values.
            _savedFxParams = new Dictionary<LayerFx, LayerFxParams>();

            AddHeader(LayerEffectEditorElementIndex.Header);

            _effect = new LayerEffectRadioGroup();
            ScrollView scrollView = new()
            {
                HeightRequest = SelmerelSizes.StandardHeight,
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = _effect
            };

            // Adds the app's scroll-view effect to this horizontal scroller, which holds the
            // effect radio group.
            scrollView.Effects.Add(new SelmerelScrollViewEffect());

            ElementGrid.AddElementControls(LayerEffectEditorElementIndex.EffectSelector, scrollView);

            _effectNameLabel = new LayerDoubleLabel("");

            ElementGrid.AddElementControls(LayerEffectEditorElementIndex.EffectName, _effectNameLabel);

            _brightnessSlider = AddSliderControl(LayerEffectEditorElementIndex.Brightness,
                                                 Localization.Current.editor_brightness,
                                                 LayerParam.Brightness,
                                                 new PercentSliderValueConverter()).Control;
            _brightnessSlider.ValueChanged += BrightnessChangedHander;


            // The starting value is set before the handlers are attached, so this assignment never
            // reaches them and marks no change.
            _effect.Value = LayerElement.Layer.Fx;
            _effect.ValueChanged += EffectValueChangedHandler;
            _effect.ValueChanging += EffectValueChangingHandler;

            SelmerelButton deleteButton = new SelmerelButton()
            {
                Text = Localization.Current.layers_delete_this_layer,
                TextColor = Colors.Silver,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = SelmerelSizes.StandardHeight
            };

            deleteButton.Clicked += DeleteButtonHandler;

            ElementGrid.AddElementControls(LayerEffectEditorElementIndex.Delete, deleteButton);

            // Passes true so UpdateColorsFromLayer knows the controls are being built for the
            // first time, not after a user switch.
            UpdateControlsForEffect(LayerElement.Layer.Fx, true);
        }

        /// <summary>
        /// Deleting is refused with an alert when this is the program's only layer or the last
        /// highlighted one. Otherwise the user must confirm, and declining leaves everything
        /// unchanged.
        /// </summary>
        private async void DeleteButtonHandler(object sender, System.EventArgs e)
        {
            if (Editor.Program.Layers.Count == 1 || Editor.IsLastHighlightedLayer(LayerElement.Layer))
            {
                await SelmerelNavigation.Current.DisplayAlert(Localization.Current.layers_last_active_layer_delete_alert);
                return;
            }

            if (Editor.Program.Layers.Count > 1)
            {
                if (await SelmerelNavigation.Current.CreateAlert()
                        .SetTitle(Localization.Current.layers_delete_layer)
                        .SetMessage(Localization.Current.general_confirmation)
                        .DisplayConfirmation() == false)
                {
                    return;
                }
            }

            // The element is hidden before the editor removes the layer.
            LayerElement.Hide();
            Editor.RemoveLayer(LayerElement);
        }

        private void BrightnessChangedHander(object sender, double e)
        {
            OnLayerChanged(LayerParam.Brightness);
        }



        private void EffectValueChangingHandler(object sender, ValueChangingEventArgs e)
        {
            // Cancels the effect switch whenever OnStartLayerChange returns false, so ValueChanged
            // does not run.
            e.Cancel = !OnStartLayerChange();
        }

        /// <summary>
        /// Switching effects snapshots the old effect's four parameters, sets and reports the new
        /// effect, then restores the new effect's snapshot or resets the parameters to defaults.
        /// For example, going Fire, then Chaser, then back to Fire brings back Fire's earlier
        /// speed.
        /// </summary>
        private void EffectValueChangedHandler(object sender, ValueChangedEventArgsT<LayerFx> e)
        {
            var value = e.OldValue;

            // A None old value means there is nothing to save or send; only the controls
            // are rebuilt.
            if (value != LayerFx.None)
            {
                _savedFxParams[value] = new LayerFxParams()
                {
                    Param0 = LayerElement.Layer.FxParam0,
                    Param1 = LayerElement.Layer.FxParam1,
                    Param2 = LayerElement.Layer.FxParam2,
                    Param3 = LayerElement.Layer.FxParam3,
                };

                LayerElement.Layer.Fx = e.NewValue;
                OnLayerChanged(LayerParam.Fx);

                if (_savedFxParams.TryGetValue(e.NewValue, out var fxParams))
                {
                    LayerElement.Layer.FxParam0 = fxParams.Param0;
                    LayerElement.Layer.FxParam1 = fxParams.Param1;
                    LayerElement.Layer.FxParam2 = fxParams.Param2;
                    LayerElement.Layer.FxParam3 = fxParams.Param3;
                }
                else
                {
                    LayerElement.Layer.ResetFxParameters();
                }

                var layerParams = new List<LayerParam>
                {
                    LayerParam.Fx,
                    LayerParam.FxParam0,
                    LayerParam.FxParam1,
                    LayerParam.FxParam2,
                    LayerParam.FxParam3
                };

                // Changing the effect can change the layer's colour count, and
                // InvalidateColorCount returns the extra parameters that depend on it so they are
                // reported with the rest.
                LayerParam[] dependents = LayerElement.Layer.InvalidateColorCount();
                layerParams.AddRange(dependents);

                foreach (var layerParam in layerParams)
                {
                    OnLayerChanged(layerParam);
                }
            }

            // Runs even when the old value is None, so the controls always match the newly
            // selected effect.
            UpdateControlsForEffect(e.NewValue);
        }


        /// <summary>
        /// Clears rows 5 to 9 and adds the controls for the given effect, then refreshes colours
        /// and the editor's height. A null effect name shows as an empty label.
        /// </summary>
        private void UpdateControlsForEffect(LayerFx layerFx, bool isInitialization = false)
        {
            var name = layerFx.GetName();

            _effectNameLabel.Title = name ?? "";

            RemoveEffectControls(LayerEffectEditorElementIndex.FxParam0, LayerEffectEditorElementIndex.Delete);

            switch (layerFx)
            {
                case LayerFx.Chaser: CreateControlsForChaser_0(); break;
                case LayerFx.Police: CreateControlsForPolice_1(); break;
                case LayerFx.Fluorescent: CreateControlsForFluorescent_2(); break;
                case LayerFx.Paparazzi: CreateControlsForPaparazzi_3(); break;
                case LayerFx.Welding: CreateControlsForWelding_4(); break;
                case LayerFx.Fire: CreateControlsForFire_5(); break;
                case LayerFx.RandomColor: CreateControlsForRandomColor_6(); break;
                case LayerFx.Fireworks: CreateControlsForFireworks_7(); break;
                case LayerFx.TV: CreateForTV_8(); break;
                case LayerFx.Gradient: CreateControlsForColorGradient_9(); break;
                // Static adds no parameter rows, but it still falls through to the colour refresh
                // and height update below.
                case LayerFx.Static: break;
                // An unlisted effect returns here, after the old rows are cleared but before the
                // colour refresh and height update.
                default: return;
            }

            LayerElement.UpdateColorsFromLayer(isInitialization);
            LayerElement.UpdateColorSelector();

            InvalidateEditorHeight();
        }

        private void CreateControlsForChaser_0()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new SpeedSliderValueConverter());
            AddSliderControl(LayerEffectEditorElementIndex.FxParam1, Localization.Current.layers_fade, LayerParam.FxParam1, new PercentSliderValueConverter());
        }

        /// <summary>
        /// Police uses FxParam1 as a pattern number. Patterns numbered 25 or above enable the phase
        /// slider (FxParam2); lower patterns disable it and force FxParam2 to 0.
        /// </summary>
        private void CreateControlsForPolice_1()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter());

            var label = new LayerDoubleLabel(Localization.Current.layers_pattern);

            var patternSelector = new LayerPoliceEffectPatternComboBox()
            {
                Value = (LayerPoliceEffectPattern)LayerElement.Layer.FxParam1
            };

            ElementGrid.AddElementControls(LayerEffectEditorElementIndex.FxParam1, label, patternSelector);

            var phase = AddSliderControl(LayerEffectEditorElementIndex.FxParam2, Localization.Current.layers_phase, LayerParam.FxParam2, new PercentSliderValueConverter());
            phase.IsEnabled = LayerElement.Layer.FxParam1 >= 25;

            patternSelector.ValueChanging += (sender, e) => e.Cancel = !OnStartLayerChange();
            patternSelector.ValueChanged += () =>
            {
                // For example, picking pattern 30 enables phase and copies the slider's current
                // value into FxParam2, while pattern 10 disables it and writes 0.
                if ((byte)patternSelector.Value >= 25)
                {
                    phase.IsEnabled = true;
                    LayerElement.Layer.FxParam2 = (byte)phase.Control.Value;
                }
                else
                {
                    phase.IsEnabled = false;
                    LayerElement.Layer.FxParam2 = 0;
                }
                // FxParam1 is set after FxParam2, and both are reported.
                LayerElement.Layer.FxParam1 = (byte)patternSelector.Value;
                OnLayerChanged(LayerParam.FxParam1);
                OnLayerChanged(LayerParam.FxParam2);
            };
        }

        private void CreateControlsForFluorescent_2()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.layers_startup, LayerParam.FxParam0, new TimeSliderValueConverter(0, 1000));
            AddSliderControl(LayerEffectEditorElementIndex.FxParam1, Localization.Current.layers_flicker, LayerParam.FxParam1, new PercentSliderValueConverter()
            {
                ZeroReplacement = Localization.Current.layers_never
            });
            // Row 9 is the same row as FxParam3, which is also the parameter this checkbox edits.
            AddBoolControl(9, Localization.Current.layers_sync, LayerParam.FxParam3);
        }

        private void CreateControlsForPaparazzi_3()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter()
            {
                ZeroReplacement = Localization.Current.general_speed_stop
            });
            // Photographer count is limited to whole numbers from 1 to 32.
            AddNumericControl(LayerEffectEditorElementIndex.FxParam2, Localization.Current.layers_photographer_count, LayerParam.FxParam2, 1, 32);
        }

        private void CreateControlsForWelding_4()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter()
            {
                ZeroReplacement = Localization.Current.general_speed_stop
            });
        }

        private void CreateControlsForFire_5()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter());
        }

        private void CreateControlsForRandomColor_6()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter());
            AddSliderControl(LayerEffectEditorElementIndex.FxParam1, Localization.Current.layers_crossfade_speed, LayerParam.FxParam1, new PercentSliderValueConverter());

            // The two checkboxes are not bound to a parameter. They read SyncSegments and
            // UsePallet from the layer and write single bits of FxParam2.
            var syncSegmentsControl = AddBoolControl(LayerEffectEditorElementIndex.FxParam2a, Localization.Current.layers_sync_segments);
            var usePalletControl = AddBoolControl(LayerEffectEditorElementIndex.FxParam2b, Localization.Current.layers_use_pallet);

            syncSegmentsControl.Control.Value = LayerElement.Layer.SyncSegments;
            usePalletControl.Control.Value = LayerElement.Layer.UsePallet;


            syncSegmentsControl.Control.ValueChanging += (sender, e) => e.Cancel = !OnStartLayerChange();
            syncSegmentsControl.Control.ValueChanged += (sender, e) =>
            {
                // An event with no real change returns here, so the bit is not flipped by mistake.
                if (e.NewValue == e.OldValue)
                    return;

                // Bit 0 of FxParam2 holds the sync-segments flag. Toggling flips only that bit,
                // for example 5 (binary 101) becomes 4 (binary 100), and ChangeLayer applies and
                // reports the result.
                var fxParam2 = BitUtils.ToggleBit(LayerElement.Layer.FxParam2, 0);
                ChangeLayer(LayerParam.FxParam2, fxParam2);
            };
            usePalletControl.Control.ValueChanging += (sender, e) => e.Cancel = !OnStartLayerChange();
            usePalletControl.Control.ValueChanged += (sender, e) =>
            {
                if (e.NewValue == e.OldValue)
                    return;

                // Bit 2 holds the use-palette flag. Toggling it turns 1 (binary 001) into 5
                // (binary 101).
                var fxParam2 = BitUtils.ToggleBit(LayerElement.Layer.FxParam2, 2);
                ChangeLayer(LayerParam.FxParam2, fxParam2);
            };

            AddNumericControl(LayerEffectEditorElementIndex.FxParam3, Localization.Current.layers_segment_count, LayerParam.FxParam3, 1, 8);
        }

        private void CreateControlsForFireworks_7()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter());
            // Burn duration maps the 0 to 255 byte range onto the time converter.
            AddSliderControl(LayerEffectEditorElementIndex.FxParam1, Localization.Current.layers_burn_duration, LayerParam.FxParam1, new TimeSliderValueConverter(0, 255));
            AddBoolControl(LayerEffectEditorElementIndex.FxParam2, Localization.Current.layers_user_colors, LayerParam.FxParam2);
            AddNumericControl(LayerEffectEditorElementIndex.FxParam3, Localization.Current.layers_segment_count, LayerParam.FxParam3, 1, 8);
        }

        private void CreateForTV_8()
        {
            AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter());
            AddSliderControl(LayerEffectEditorElementIndex.FxParam2, Localization.Current.layers_color_change_speed, LayerParam.FxParam2, new PercentSliderValueConverter());
        }

        /// <summary>
        /// Gradient stores speed in FxParam0 and direction in FxParam1. Speed 0 means stopped, so
        /// the direction view starts stopped and the speed slider starts disabled whenever FxParam0
        /// is 0.
        /// </summary>
        private void CreateControlsForColorGradient_9()
        {
            _colorGradient_Speed = AddSliderControl(LayerEffectEditorElementIndex.FxParam0, Localization.Current.editor_speed, LayerParam.FxParam0, new PercentSliderValueConverter()
            {
                ZeroReplacement = Localization.Current.general_speed_stop
            });

            var label = new LayerDoubleLabel("");

            _colorGradient_Direction = new LayerDirectionView(false)
            {
                IsStopped = LayerElement.Layer.FxParam0 == 0,
                Value = LayerElement.Layer.FxParam1
            };
            _colorGradient_Direction.ValueChanging += ColorGradientDirectionValueChangingHandler;
            _colorGradient_Direction.ValueChanged += ColorGradientDirectionValueChangedHandler;

            ElementGrid.AddElementControls(LayerEffectEditorElementIndex.FxParam1, label, _colorGradient_Direction);

            _colorGradient_Speed.Control.IsEnabled = !_colorGradient_Direction.IsStopped;
            _colorGradient_PreviousSpeedValue = LayerElement.Layer.FxParam0 != 0 ? LayerElement.Layer.FxParam0 : 255;
        }

        private void ColorGradientDirectionValueChangingHandler(object sender, ValueChangingEventArgs e)
        {
            e.Cancel = !OnStartLayerChange();
        }

        /// <summary>
        /// wasStopped is the direction view's state before the change. Leaving the stopped state
        /// restores the saved speed, for example 120 goes back into the slider and FxParam0, and
        /// both speed and direction are reported. Changing direction while running writes only
        /// FxParam1. Entering the stopped state saves the slider's speed, disables the slider, and
        /// writes 0 to FxParam0.
        /// </summary>
        private void ColorGradientDirectionValueChangedHandler(bool wasStopped)
        {
            if (!_colorGradient_Direction.IsStopped)
            {
                if (wasStopped)
                {
                    _colorGradient_Speed.Control.IsEnabled = true;
                    _colorGradient_Speed.Control.Value = _colorGradient_PreviousSpeedValue;
                    // The label is refreshed by hand because the slider's value is set from code,
                    // not by the user.
                    _colorGradient_Speed.UpdateLabel();

                    LayerElement.Layer.FxParam0 = (byte)_colorGradient_PreviousSpeedValue;
                    LayerElement.Layer.FxParam1 = _colorGradient_Direction.Value;
                    OnLayerChanged(LayerParam.FxParam0);
                    OnLayerChanged(LayerParam.FxParam1);
                }
                else
                {
                    LayerElement.Layer.FxParam1 = _colorGradient_Direction.Value;
                    OnLayerChanged(LayerParam.FxParam1);
                }
            }
            else
            {
                // Saved before the slider is zeroed, so the next restart gets the speed in use
                // just before stopping.
                _colorGradient_PreviousSpeedValue = _colorGradient_Speed.Control.Value;

                _colorGradient_Speed.Control.IsEnabled = false;
                _colorGradient_Speed.Control.Value = 0;
                _colorGradient_Speed.UpdateLabel();

                LayerElement.Layer.FxParam0 = 0;
                OnLayerChanged(LayerParam.FxParam0);
            }
        }

        /// <summary>
        /// Frees this element's grid in the editor and drops the reference before the base class
        /// does its own cleanup; ElementGrid is null afterwards.
        /// </summary>
        protected override void RemoveControls()
        {
            Editor.RemoveElementControls(ElementGrid);
            ElementGrid = null;

            base.RemoveControls();
        }

        /// <summary>
        /// Removes every child whose grid row is at least from and below to. The end row is
        /// excluded, so the delete button on row 10 is kept. Each child is cast to View, so every
        /// child of the grid must be a View.
        /// </summary>
        private void RemoveEffectControls(int from, int to)
        {
            var controls = ElementGrid.Children
                .Where(c => Grid.GetRow((View)c) >= from && Grid.GetRow((View)c) < to)
                .Cast<View>()
                .ToArray();

            ElementGrid.RemoveElementControls(controls);
        }

        /// <summary>
        /// Snapshot of one effect's four parameter bytes, stored in _savedFxParams.
        /// </summary>
        private class LayerFxParams
        {
            public byte Param0;
            public byte Param1;
            public byte Param2;
            public byte Param3;
        }
    }
}
