/*
 * Page for creating or editing a sync set. A new target, recognised by Id 0, gets the short
 * default name and a set size of 1 before the controls are built. Each time the page appears, it
 * passes the set size, the address and 0 to CoreService.SelectSetWizardTarget. The layout is the
 * shared header above a description label.
 */
namespace JaldaLin
{
    public class SyncSetPage : BaseTargetEditPage
    {
        public SyncSetPage(ITarget target) : base(target)
        {
            // Existing targets keep their stored name and size.
            if (_target.Id == 0)
            {
                _target.Name = Localization.Current.targets_name_sync_set_short;
                _target.SetSize = 1;
            }
            Title = Localization.Current.targets_name_sync_set;
            InitControls();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on every appearance, so it uses the size and address the target holds at that
            // moment.
            CoreService.Current.SelectSetWizardTarget(_target.SetSize, _target.SetAddress, 0);
        }

        void InitControls()
        {
            Grid grid = new Grid
            {
                RowSpacing = 8,
                Padding = 8,
                RowDefinitions =
                {
                    new RowDefinition { Height = 40 },
                    new RowDefinition { Height = GridLength.Star },
                },
            };

            SelmerelLabel infoLabel = new SelmerelLabel()
            {
                Text = Localization.Current.targets_create_sync_description,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
            };

            grid.Children_Add(Header, 0, 0);
            grid.Children_Add(infoLabel, 0, 1);

            SetContent(grid);
        }
    }
}
