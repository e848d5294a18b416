/*
 * Draws a program's icon through the SkiaEffectIcon base by exposing a one-way bindable Program
 * property. Assigning an IProgram renders it with RenderFromProgram; assigning null or any
 * non-IProgram object calls ResetProgram.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace JaldaLin
{
    public class ProgramIconView : SkiaEffectIcon
    {
        public static readonly BindableProperty ProgramProperty =
        BindableProperty.Create(
            "Program",
            typeof(IProgram),
            typeof(ProgramIconView),
            null,
            BindingMode.OneWay,
            propertyChanged: OnProgramChanged);

        public ProgramIconView() : base()
        {
            
        }

        static void OnProgramChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            SkiaEffectIcon view = (SkiaEffectIcon)bindable;

            // A hidden view skips both rendering and reset, so a Program set while invisible is
            // not drawn by this callback even if the view is shown later.
            if(!view.IsVisible)
                return;

            if(newvalue is IProgram program)
                view.RenderFromProgram(program);
            else
                view.ResetProgram();
        }


        public IProgram Program
        {
            get => (IProgram)GetValue(ProgramProperty);
            set => SetValue(ProgramProperty, value);
        }
    }
}
