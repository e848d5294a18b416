/*
 * Fluent binding helper: Bind builds a Binding from optional arguments, applies it to the target
 * property, and returns the same object so calls can chain. The default path "." binds to the
 * BindingContext itself.
 */
using Microsoft.Maui.Controls;


namespace JaldaLin
{
    public static class BindableObjectExtensions
    {
        const string bindingContextPath = ".";

        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path = bindingContextPath,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null, object targetNullValue = null, object fallbackValue = null) where TBindable : BindableObject
        {
            // TargetNullValue and FallbackValue are not constructor arguments, so they are set in
            // the initializer.
            bindable.SetBinding(targetProperty, new Binding(path: path, mode: mode, converter: converter,
                converterParameter: converterParameter, stringFormat: stringFormat, source: source)
            { TargetNullValue = targetNullValue, FallbackValue = fallbackValue });
            return bindable;
        }
    }
}
