/*
 * Draws a single target tile through a SkiaTargetIcon that spans both grid rows. It reads the
 * target from the tile item and redraws the icon with a localized title, a prefix for Product
 * targets, half opacity when the target is deleted, and the selection state when the tile allows
 * selection.
 */
namespace JaldaLin
{
    public class TargetTileView : TileView
    {
        public ITarget? Target => TileItem as ITarget;
        public bool IsDeleted => Target.IsDeleted;

        private readonly SkiaTargetIcon _icon;
        public override bool AddMode
        {
            get => _icon.AddMode;
            set => _icon.AddMode = value;
        }
        public bool IsSelectable { get; set; } = true;
        public TargetTileView()
        {
            _icon = new SkiaTargetIcon
            {
                WithTitle = true,
                InputTransparent = true,
                IsFillFrame = true,
                BorderSize = SelmerelSizes.EffectRendererBorder
            };
            Children.Add(_icon);
            Grid.SetRowSpan(_icon, 2);
        }

        public override void RenderItem()
        {
            // With no target bound, the icon is only redrawn and keeps its previous target data.
            if (Target == null)
            {
                _icon.ReDraw();
                return;
            }

            _icon.SetTarget(Target);
            _icon.WithTitle = true;
            var groupPrefix = Target.Type == TargetTypes.Product ? Localization.Current.all_target_prefix + " " : string.Empty;
            _icon.TitleText = groupPrefix + Localization.Localize(Target.Name);
            _icon.Opacity = IsDeleted ? 0.5f : 1;
            // Tiles that are not selectable keep whatever selection state the icon already shows.
            if (IsSelectable) _icon.IsSelected = Target.IsSelected;
            _icon.ReDraw();
        }

        public override void Reset() => _icon.ResetTarget();
    }
}
