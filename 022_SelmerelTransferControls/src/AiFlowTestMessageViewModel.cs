/*
 * Wraps an AiFlowTestMessage so its Message can be bound and edited; the setter writes straight to
 * the model and then raises a change notification with the old and new text.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferControls
{
    public class AiFlowTestMessageViewModel : ViewModelBase
    {
        public readonly AiFlowTestMessage Model;

        public AiFlowTestMessageViewModel(AiFlowTestMessage testMessage)
        {
            Model = testMessage;
        }

        public string Message
        {
            get => Model.Message;
            set
            {
                var oldValue = Message;
                Model.Message = value;
                OnPropertyChanged(oldValue, Message, nameof(Message));
            }
        }
    }
}
