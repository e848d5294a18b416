/*
 * Wraps a SkiaEffectIcon in a Grid, passes effect id, colours, layers, selection and border
 * settings straight through to it, and turns a tap on the grid into a Clicked event that carries
 * this view.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JaldaLin
{
    public class EffectIconView : Grid
    {
        private readonly SkiaEffectIcon _effectIcon;

        public event Action<EffectIconView> Clicked;

        public EffectColors EColors
        {
            set => _effectIcon.EColors = value;
        }

        public int EffectId
        {
            get => _effectIcon.EffectId;
            set => _effectIcon.EffectId = value;
        }

        public List<int> Layers
        {
            get => _effectIcon.Layers;
            set => _effectIcon.Layers = value;
        }
        public bool IsSelected { set => _effectIcon.IsSelected = value; }
        public float BorderSize
        {
            set => _effectIcon.BorderSize = value;
        }

        public Color DefaultColor
        {
            set => _effectIcon.DefaultColor = value;
        }

        public EffectIconView(int effectId)
        {
            AutomationId = "effect_icon_view";
            _effectIcon = new();
            // This default is set in the constructor body, before any object initializer runs, so
            // callers can override it (the group selector sets BorderSize = 0).
            BorderSize = SelmerelSizes.EffectRendererBorder;
            EffectId = effectId;
            _effectIcon.IsIconStretched = true;
            var tapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(TapHandler),
            };
            GestureRecognizers.Add(tapGestureRecognizer);
            Children.Add(_effectIcon);
        }

        /// <summary>
        /// The command parameter is ignored; subscribers learn which icon was tapped from the view
        /// passed to Clicked.
        /// </summary>
        private void TapHandler(object obj)
        {
            Clicked?.Invoke(this);
        }
    }
}
