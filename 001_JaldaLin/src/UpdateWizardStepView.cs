/*
 * Base for the pages of a multi-step update wizard: each page is a grid with a title, two bindable
 * commands and a back-reference to its wizard. The wizard calls Init and then Appearing on each
 * new page, so subclasses can read Wizard both in OnAppearing and in their click handlers.
 */
using System.Windows.Input;

namespace JaldaLin;

public abstract class UpdateWizardStepView : Grid
{
    private UpdateWizardView _wizard;

    public string Title { get; set; }

    public static readonly BindableProperty CompleteCommandProperty = BindableProperty.Create(
        nameof(CompleteCommand), typeof(ICommand), typeof(UpdateWizardStepView), null, BindingMode.TwoWay);

    public ICommand CompleteCommand
    {
        get => (ICommand)GetValue(CompleteCommandProperty);
        set => SetValue(CompleteCommandProperty, value);
    }

    public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create(
        nameof(CancelCommand), typeof(ICommand), typeof(UpdateWizardStepView), null, BindingMode.TwoWay);

    public ICommand CancelCommand
    {
        get => (ICommand)GetValue(CancelCommandProperty);
        set => SetValue(CancelCommandProperty, value);
    }

    protected UpdateWizardView Wizard => _wizard;

    public void Init(UpdateWizardView wizard)
    {
        _wizard = wizard;
    }

    public void Appearing()
    {
        OnAppearing();
    }

    protected virtual void OnAppearing()
    {
    }
}
