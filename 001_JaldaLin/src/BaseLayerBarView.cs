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
        /// Redraws only the part that depends on the changed parameter. The colour count and the
        /// colour values share one update.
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
                case LayerParam.Fx:
                    UpdateLayerEffect();
                    break;
                case LayerParam.ColorCount:
                case LayerParam.RGB0:
                case LayerParam.RGB1:
                case LayerParam.RGB2:
                case LayerParam.RGB3:
                case LayerParam.RGB4:
                case LayerParam.RGB5:
                case LayerParam.RGB6:
                case LayerParam.RGB7:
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
