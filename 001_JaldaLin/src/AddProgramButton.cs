/*
 * Shows one program as a tappable row, with a rendered effect icon on the left and a title and
 * description on the right, and passes that program to ProgramSelected when clicked. The icon
 * title comes from the program name or its function name, and autoprograms get a title and
 * subtitle instead. The icon is drawn from the program only once the control has a usable height,
 * and again on each later size change.
 */
namespace JaldaLin
{
    public class AddProgramButton : TouchGrid
    {
        private readonly IProgram               _program;
        private readonly Label                  _titleLabel;
        private readonly Label                  _descriptionLabel;
        private readonly SkiaEffectIcon         _icon;

        /// <summary>
        /// A public delegate field, not an event: callers assign one handler with =, and a click
        /// with no handler does nothing.
        /// </summary>
        public Action<IProgram>                 ProgramSelected;


        public AddProgramButton(IProgram program)
        {
            // The first column sizes to the icon container and the second takes the remaining
            // width for the texts.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
            };

            _program                            = program;

            BackgroundColor                     = SelmerelColors.DefaultBackgroundColor;

            // Half the standard spacing, used as the icon padding and as the text margin on top,
            // right and bottom; the left text margin is 0, so the texts sit against the icon
            // padding.
            var sp                              = SelmerelSizes.Spacing / 2;

            _icon                               = new SkiaEffectIcon
            {
                BackgroundColor                 = SelmerelColors.Black,
                TitleText                       = _program.Name ?? _program.GetFunctionName(),
                WithTitle                       = true,
                BorderSize                      = SelmerelSizes.EffectRendererBorder
            };

            // A fixed square of 100 on phones and 160 otherwise; the icon fills it minus the
            // padding.
            var iconContainer                   = new ContentView
            {
                HeightRequest                   = SystemInfo.Current.IsPhone ? 100 : 160,
                WidthRequest                    = SystemInfo.Current.IsPhone ? 100 : 160,
                Content                         = _icon,
                Padding                         = sp
            };

            if (_program.FunctionType == ProgramFunction.Autoprogram)
            {
                // Expects the function name, with AUTO removed, to hold at least two lines; the
                // first line becomes the title, replacing the one set above, and the second
                // becomes the subtitle.
                var titleComponents             = _program.GetFunctionName().Replace("AUTO", "").Split(new[] { Environment.NewLine }, StringSplitOptions.None);
                _icon.TitleText                 = titleComponents[0];
                _icon.SubTitleText              = titleComponents[1];
            }

            var texts                           = new StackLayout
            {
                VerticalOptions                 = LayoutOptions.Center,
                Margin                          = new Thickness(0, sp, sp, sp),
                Spacing                         = SelmerelSizes.Spacing
            };

            _titleLabel                         = new SelmerelLabel
            {
                VerticalTextAlignment           = TextAlignment.Center
            };
            texts.Children.Add(_titleLabel);
            _descriptionLabel                   = new SelmerelMicroLabel
            {
                LineBreakMode                   = LineBreakMode.WordWrap,
                VerticalTextAlignment           = TextAlignment.Start
            };
            texts.Children.Add(_descriptionLabel);

            Init(iconContainer, texts);
        }


        public string Title
        {
            set => _titleLabel.Text             = value;
        }


        public string Description
        {
            set => _descriptionLabel.Text       = value;
        }


        private void RenderTile()
        {
            _icon.RenderFromProgram(_program, true);
        }


        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Heights of 1 or less are skipped, so the icon is not rendered before layout gives
            // the control a usable size.
            if (height <= 1)
            {
                return;
            }

            RenderTile();
        }


        protected override void OnClicked()
        {
            ProgramSelected?.Invoke(_program);
        }
    }
}
