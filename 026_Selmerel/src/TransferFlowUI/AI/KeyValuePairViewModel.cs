/*
 * Wraps a KV model so its key and value can be edited through change notifications. The
 * parameterless constructor starts with an empty key and a null value.
 */
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.AI
{
    public class KeyValuePairViewModel : ViewModelBase
    {
        public KV Model
        {
            get;
        }

        public KeyValuePairViewModel()
        {
            Model = new KV(string.Empty, null);
        }

        public KeyValuePairViewModel(KV parameter)
        {
            Model = parameter;
        }

        public string Key
        {
            get
            {
                return Model.Key;
            }
            set
            {
                // The old value is read before the write so the notification carries both the old
                // and the new value.
                var previous = Key;
                Model.Key = value;
                OnPropertyChanged(previous, Key);
            }
        }

        public string Value
        {
            get
            {
                // The model value is read with an "as string" cast, so a value of any other type
                // reads back as null even though the model still holds it.
                return Model.Value as string;
            }
            set
            {
                var previous = Value;
                Model.Value = value;
                OnPropertyChanged(previous, Value);
            }
        }
    }
}
