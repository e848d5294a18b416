/*
 * Wraps an AiFlowTestCase for binding. Name reads and writes the model directly, while IsEditing
 * and EditingName are held only in the view model. Each setter captures the old value first and
 * passes both the old and new values, with the property name, to OnPropertyChanged.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferControls
{
    public class AiFlowTestCaseViewModel : ViewModelBase
    {
        private bool isEditing;
        private string _EditingName;

        /// <summary>
        /// The wrapped test case; Name changes are written straight into it.
        /// </summary>
        public readonly AiFlowTestCase Model;
        
        public AiFlowTestCaseViewModel(AiFlowTestCase testMessage)
        {
            this.Model = testMessage;
        }

        public string Name
        {
            get => Model.Name;
            set
            {
                var prev = Name;
                Model.Name = value;
                OnPropertyChanged(prev, Name, nameof(Name));
            }
        }

        public bool IsEditing
        {
            get => isEditing;
            set
            {
                var prev = IsEditing;
                isEditing = value;
                OnPropertyChanged(prev, IsEditing, nameof(IsEditing));
            }
        }

        public string EditingName
        {
            get => _EditingName;
            set
            {
                var prev = EditingName;
                _EditingName = value;
                OnPropertyChanged(prev, EditingName, nameof(EditingName));
            }
        }
    }
}
