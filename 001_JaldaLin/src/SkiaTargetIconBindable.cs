/*
 * Icon whose target comes from the bindable Target property; each change is applied through
 * SetTarget.
 */
namespace JaldaLin;

public class SkiaTargetIconBindable : SkiaTargetIcon
{
    public static readonly BindableProperty TargetProperty = BindableProperty.Create("Target", typeof(ITarget), typeof(SkiaTargetIconBindable), null, BindingMode.OneWay, null, OnTargetChanged);

    private static void OnTargetChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var bindableObject = (SkiaTargetIconBindable)bindable;
        // Changes made while the icon is hidden are ignored, and a null new value leaves the
        // previous image in place.
        if (!bindableObject.IsVisible)
            return;

        if (newvalue is ITarget target)
            bindableObject.SetTarget(target);
    }

    public ITarget Target
    {
        get => (ITarget)GetValue(TargetProperty);
        set => SetValue(TargetProperty, value);
    }
}
