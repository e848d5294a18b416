using System;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Base of the controls that edit one field map (direct, constant, expression). Setting
    /// UiMapObject sets up and refreshes the control; a derived control calls RaiseChanged after
    /// the user changes the map.
    /// </summary>
    public class MappingFieldMapControlBase : MappingControlBase
    {
        private IMapUiObject _UiMapObject;

        public event Action OnChanged;

        public IMapUiObject UiMapObject
        {
            get => _UiMapObject;
            set
            {
                // As with Map, a null assignment is ignored.
                if (value == null) return;
                _UiMapObject = value;
                Init();
                RefreshControls();
            }
        }

        protected void RaiseChanged()
        {
            OnChanged?.Invoke();
        }
    }
}
