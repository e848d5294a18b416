/*
 * Holds the bindable state of one list row. The constructor copies the target's selection,
 * identify and deleted flags and looks up its last program. TargetsListView later refreshes these
 * values through the setters and the Update methods when the data service reports changes. User
 * actions from the cell go out to the data service, navigation and identify helpers; the list view
 * reference is kept only so identify-all can reach every row.
 */
using System.Linq;
using CommunityToolkit.Mvvm.Input;

namespace JaldaLin
{
    public class TargetCellViewModel : ViewModelBase
    {
        private readonly TargetsListView _listView;
        private ITarget _target;
        private string _text;
        private string _detail;
        private bool _isSelected;
        private bool _isBrightnessSelected;
        private bool _isIsLastProgramSelected;
        private bool _isIdentifyActive;
        private bool _isDeleted;
        private IProgram _existingLastProgram;

        public ITarget Target
        {
            get => _target;
            private set => SetProperty(ref _target, value);
        }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string Detail
        {
            get => _detail;
            set => SetProperty(ref _detail, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsBrightnessSelected
        {
            get => _isBrightnessSelected;
            set => SetProperty(ref _isBrightnessSelected, value);
        }

        public bool IsLastProgramSelected
        {
            get => _isIsLastProgramSelected;
            set => SetProperty(ref _isIsLastProgramSelected, value);
        }

        public bool IsIdentifyActive
        {
            get => _isIdentifyActive;
            set => SetProperty(ref _isIdentifyActive, value);
        }

        /// <summary>
        /// Has no change notification; it is set once in the constructor and read by the cell's
        /// tap-area column-span binding.
        /// </summary>
        public bool IsArranging { get; set; }

        /// <summary>
        /// Derived: true only for set targets that are not deleted; the brightness, detail, program
        /// and identify controls bind to it.
        /// </summary>
        public bool IsIconsVisible => Target.Type == TargetTypes.Set && !IsDeleted;

        public bool IsDeleted
        {
            get => _isDeleted;
            set => SetProperty(ref _isDeleted, value);
        }

        public IProgram ExistingLastProgram
        {
            get => _existingLastProgram;
            set => SetProperty(ref _existingLastProgram, value);
        }

        public TargetCellViewModel(
            TargetsListView listView,
            ITarget target,
            bool isArranging)
        {
            _listView = listView;
            Target = target;
            Text = Localization.Localize(target.Name);
            ExistingLastProgram = DataService.Instance.GetExistingLastProgram(Target);
            IsLastProgramSelected = false;
            IsArranging = isArranging;
            IsSelected = Target.IsSelected;
            IsIdentifyActive = Target.IsIdentifyActive;
            IsDeleted = Target.IsDeleted;

            // Runs last because it reads Target, which must already be assigned.
            UpdateDetail();
        }

        public void UpdateLastProgram()
        {
            ExistingLastProgram = DataService.Instance.GetExistingLastProgram(Target);
        }

        public void UpdateDetail()
        {
            // Targets other than sets show no percentage.
            if (Target.Type != TargetTypes.Set)
            {
                Detail = ""; 
                return;
            }

            // This branch sees only set targets, so the comparison with All never
            // holds and Submaster is used.
            var target = Target.Type == TargetTypes.All ? TargetsObserver.CurrentMaster : Target.Submaster;

            // Formats the value as a whole-number percentage after a leading space, so 0.75 shows
            // as about 75 percent; the exact placement of the percent sign follows the current
            // culture.
            Detail = $" {target:P0}";
        }

        public void OnTargetTappedHandler()
        {
            DataService.Instance.SelectTarget(Target);
        }

        public void OnRestoreTappedHandler()
        {
            SetRestorer.RestoreDeletedTarget(Target);
        }

        public void EditProgram()
        {
            TargetNavigation.EditLastProgram(Target);
        }

        public void OnIdentifyTapped()
        {
            // Toggles against the flag stored on the target, not against this row's
            // IsIdentifyActive copy.
            LightIdentifyHelper.SetIdentifyForTarget(Target, !Target.IsIdentifyActive);
        }

        /// <summary>
        /// async void, so callers do not wait; the detail is recomputed only after the popup
        /// closes, which picks up any brightness change made in it.
        /// </summary>
        public async void OnBrightnessTapped()
        {
            var popup = new TargetBrightnessPopup(Target);
            await SelmerelNavigation.Current.ShowPopup(popup);
            UpdateDetail();
        }

        public void OnIdentifyAllTapped()
        {
            // If the list source is any other collection type, nothing happens.
            if (_listView.ItemsSource is not ObservableListCollection<TargetCellViewModel> listSource)
            {
                return;
            }

            // Every set row gets the same new state, the opposite of this row's flag: if this row
            // is active all are turned off, otherwise all are turned on.
            var targets = listSource.Where(vm => vm.Target.Type == TargetTypes.Set).Select(vm => vm.Target);
            LightIdentifyHelper.SetIdentifyForTargets(targets, !IsIdentifyActive);
        }
    }
}
