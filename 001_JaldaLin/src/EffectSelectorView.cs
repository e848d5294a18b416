/*
 * Shows a centred row of icons for the effects in one group. SetGroupAndEffect looks up the group
 * for an effect id and rebuilds the row only when that group differs from the one shown. It then
 * selects the effect and highlights its icon. Taps set EffectId and raise Changed, and RenderIcons
 * applies colours after a 500 ms quiet period.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace JaldaLin
{
    public class EffectSelectorView : StackLayout
    {
        private EffectIconView _selectedIcon;

        /// <summary>
        /// Raised only after a tap; setting EffectId from code does not raise it.
        /// </summary>
        public Action Changed;

        public int EffectId
        {
            get => _effectId;
            set
            {
                if (_effectId == value)
                {
                    return;
                }

                _effectId = value;
                // Searches only the current children, so an id from another group is stored
                // without changing the highlight.
                var icon = Children.OfType<EffectIconView>().FirstOrDefault(x => x.EffectId == EffectId);
                if (icon != null)
                {
                    SetCurrentIcon(icon);
                }
                return;
            }
        }

        private int _effectId = -1;
        private int _groupId = -1;
        private int _renderCounter;

        public EffectSelectorView()
        {
            Spacing = SelmerelSizes.Spacing;
            HeightRequest = SelmerelSizes.EffectSelectorHeight;
            HorizontalOptions = LayoutOptions.Center;
            Orientation = StackOrientation.Horizontal;
        }

        /// <summary>
        /// The group must be set first so that the icon for effectId exists when the EffectId
        /// setter looks for it.
        /// </summary>
        public void SetGroupAndEffect(int effectId)
        {
            var group = EffectsRepository.GetGroup(effectId);
            SetGroup(group);
            EffectId = effectId;
        }
        private void SetGroup(EffectGroup group)
        {
            // The same group keeps its icons. For a null group, the lifted null id never equals
            // the int _groupId, so execution goes on and the row is cleared.
            if (group?.EffectId == _groupId)
            {
                return;
            }

            Children.Clear();
            if (group == null)
            {
                Debugger.Break();
                // The row stays empty and _groupId keeps its previous value.
                return;
            }


            foreach (var e in group.Effects)
            {
                var icon = new EffectIconView(e.EffectId)
                {
                    DefaultColor = Colors.Transparent,
                    WidthRequest = HeightRequest,
                };
                icon.Clicked += IconClickedHandler;
                Children.Add(icon);
            }
            // Recorded after building, so the check at the top recognises this group on the next
            // call.
            _groupId = group.EffectId;
        }

        public void SetColors(EffectColors colors)
        {
            if (colors == null)
            {
                return;
            }

            foreach (var icon in Children.OfType<EffectIconView>())
            {
                icon.EColors = new(colors);
            }
        }

        public async void RenderIcons(EffectColors colors)
        {
            if (colors == null)
            {
                return;
            }

            // Of several calls made within 500 ms, only the last one applies colours.
            _renderCounter++;
            var index = _renderCounter;
            await Task.Delay(500);
            if (index == _renderCounter)
            {
                SetColors(colors);
            }
        }

        private void SetCurrentIcon(EffectIconView icon)
        {
            if (_selectedIcon != null)
            {
                _selectedIcon.IsSelected = false;
            }

            _selectedIcon = icon;
            _selectedIcon.IsSelected = true;
        }

        private void IconClickedHandler(EffectIconView icon)
        {
            EffectId = icon.EffectId;
            Changed?.Invoke();
        }
    }
}
