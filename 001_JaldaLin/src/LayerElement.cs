using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    /// <summary>
    /// Bar that draws one layer. Subclasses override the Update* hooks, which do nothing here.
    /// </summary>
    public class BaseLayerBarView : ContentView
    {
        protected LayerElement _layerElement;

        public Action Clicked { get; set; }
        public bool IsTouchEnabled { get; set; } = true;

        public BaseLayerBarView(LayerElement layerElement)
        {
            _layerElement = layerElement;
        }

        public void UpdateViewFromLayer()
        {
            UpdateStart();
            UpdateLength();
            UpdateLayerEffect();
            UpdateColorsFromLayer();
            UpdateBrightness();
        }

        /// <summary>
        /// Redraws only the part that depends on the changed parameter. Colour values and colour
        /// modes share one update.
        /// </summary>
        public void OnLayerChanged(LayerParam layerParam)
        {
            switch (layerParam)
            {
                case LayerParam.Start:
                    UpdateStart();
                    break;
                case LayerParam.Length:
                    UpdateLength();
                    break;
                case LayerParam.LayerEffect:
                case LayerParam.Effect:
                    UpdateLayerEffect();
                    break;
                case LayerParam.Colors1:
                case LayerParam.Colors2:
                case LayerParam.Colors3:
                case LayerParam.Colors4:
case LayerParam.Colors1Mode:
case LayerParam.Colors2Mode:
case LayerParam.Colors3Mode:
case LayerParam.Colors4Mode:
                    UpdateColorsFromLayer();
                    break;
                case LayerParam.Brightness:
                    UpdateBrightness();
                    break;
            }
        }

        protected virtual void UpdateBrightness()
        {
        }

        protected virtual void UpdateLayerEffect()
        {
        }

        protected virtual void UpdateStart()
        {
        }

        protected virtual void UpdateLength()
        {
        }

        protected virtual void UpdateColorsFromLayer()
        {
        }
    }

    /// <summary>
    /// Layer bar that shows only a coral bar.
    /// </summary>
    public class DummyLayerBarView : BaseLayerBarView
    {
        public DummyLayerBarView(LayerElement layerElement) : base(layerElement)
        {
            var boxView = new BoxView() { BackgroundColor = Colors.Coral, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center };
            Content = boxView;
        }
    }
}
