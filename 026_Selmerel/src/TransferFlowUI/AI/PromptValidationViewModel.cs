/*
 * Wraps PromptValidationSettings and keeps an observable list of ValidationTestCaseViewModel
 * objects mirrored into the model's TestCases list. The CollectionChanged handler copies each add
 * and each remove onto the model. The constructor that takes settings builds one view model per
 * existing test case. ValidationLlm reads and writes the name held on the model's ValidationLlm
 * object.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Selmerel.TransferFlowUI.AI
{
    public class PromptValidationViewModel: ViewModelBase
    {
        public PromptValidationSettings Model;

        public PromptValidationViewModel()
        {
            Model = new PromptValidationSettings();
            TestCases.CollectionChanged += TestCases_CollectionChanged;
        }
        public PromptValidationViewModel(PromptValidationSettings validationSettings)
        {
            Model = validationSettings;
            var testCases = validationSettings.TestCases.Select((testCase) => new ValidationTestCaseViewModel(testCase));
            // This replaces the collection created by the property initializer, so the handler
            // must be attached to the new collection. The existing cases are added before the
            // handler is attached, so they are not added to the model a second time.
            TestCases = [.. testCases];
            TestCases.CollectionChanged += TestCases_CollectionChanged;
        }

        private void TestCases_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored. Replace, Move and Reset actions leave the model's
            // list unchanged.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                    foreach (ValidationTestCaseViewModel testCase in e.NewItems.OfType<ValidationTestCaseViewModel>())
                    {
                        this.Model.TestCases.Add(testCase.Model);
                    }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                    foreach (ValidationTestCaseViewModel testCase in e.OldItems.OfType<ValidationTestCaseViewModel>())
                    {
                        this.Model.TestCases.Remove(testCase.Model);
                    }
            }
        }

        public ObservableCollection<ValidationTestCaseViewModel> TestCases { get; set; } = [];
        public string ValidationLlm
        {
            get
            {
                // Reading and writing both require the model's ValidationLlm object to be
                // non-null.
                return Model.ValidationLlm.Name;
            }
            set
            {
                var previous = ValidationLlm;
                Model.ValidationLlm.Name = value;
                OnPropertyChanged(previous, ValidationLlm);
            }
        }
    }
}
