/*
 * Exposes a ValidationTestCase's name, Python code and expected output for binding. Each setter
 * writes through to the model and raises a change notification with the old and new values. The
 * parameterless constructor creates a fresh model. The other constructor wraps an existing model,
 * so edits reach it directly.
 */
using Selmerel.BaseControls;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.TransferFlowUI.AI
{
    public class ValidationTestCaseViewModel: ViewModelBase
    {
        /// <summary>
        /// The model has no setter, so the view model stays tied to one test case for its lifetime.
        /// </summary>
        public ValidationTestCase Model { get; }
        public ValidationTestCaseViewModel()
        {
            Model = new ValidationTestCase();
        }
        public ValidationTestCaseViewModel(ValidationTestCase testCase)
        {
            Model = testCase;
        }

        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                var previous = Name;
                Model.Name = value;
                OnPropertyChanged(previous, Name);
            }
        }

        public string PythonCode
        {
            get
            {
                return Model.PythonCode;
            }
            set
            {
                // This reads the model directly, which gives the same value the getter returns.
                var previous = Model.PythonCode;
                Model.PythonCode = value;
                OnPropertyChanged(previous, PythonCode);
            }
        }

        public string ExpectedOutput
        {
            get
            {
                return Model.ExpectedOutput;
            }
            set
            {
                var previous = ExpectedOutput;
                Model.ExpectedOutput = value;
                OnPropertyChanged(previous, ExpectedOutput);
            }
        }
    }
}
