using System;

namespace Selmerel.TransferControls
{
    public class CurrentFieldChangedEventArgs : EventArgs
    {
        public string FieldName { get; set; }
    }
}
