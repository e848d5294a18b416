/*
 * Holds the bindable state of one side-bar tile for a single target; Refresh re-reads selection,
 * localized name and last program from the target and the data service, with the used flag
 * supplied by the caller.
 */
namespace JaldaLin;

public class MapSideBarItemViewModel : ViewModelBase
{
    private bool     _isUsed;
    private bool     _isSelected;
    private string   _title;
    private IProgram _program;
    private ITarget  _target;

    public bool IsUsed
    {
        get { return _isUsed; }
        set { SetProperty(ref _isUsed, value); }
    }

    public bool IsSelected
    {
        get { return _isSelected; }
        set { SetProperty(ref _isSelected, value); }
    }

    public string Title
    {
        get { return _title; }
        set { SetProperty(ref _title, value); }
    }

    public IProgram Program
    {
        get { return _program; }
        set { SetProperty(ref _program, value); }
    }

    public ITarget Target
    {
        get { return _target; }
        set { SetProperty(ref _target, value); }
    }

    public MapSideBarItemViewModel(ITarget target)
    {
        Target = target;
    }

    /// <summary>
    /// Requires Target to be non-null, which the constructor sets. Title is re-localized on every
    /// call, so a language change shows after the next refresh.
    /// </summary>
    public void Refresh(bool isUsed)
    {
        IsUsed   = isUsed;
        IsSelected = Target.IsSelected;
        Title      = Localization.Localize(Target.Name);
        Program    = DataService.Instance.GetExistingLastProgram(Target);
    }
}
