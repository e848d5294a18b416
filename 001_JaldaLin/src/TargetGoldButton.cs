/*
 * Gold button showing a titled icon for one target beside a word-wrapped description label; when
 * clicked, it raises TargetSelected with that target.
 */
namespace JaldaLin;

public class TargetGoldButton : GoldButton
{
    private readonly Label _descriptionLabel;
    private readonly ITarget _target;

    public event Action<ITarget> TargetSelected;

    public string Description
    {
        // Description is write-only and sets the label text.
        set => _descriptionLabel.Text = value;
    }

    public TargetGoldButton(ITarget target)
    {
        _target = target;
        // The icon is 100 units square on phones and 160 elsewhere, and it is stretched only on
        // phones.
        var icon = new SkiaTargetIcon
        {
            HeightRequest = SystemInfo.Current.IsPhone ? 100 : 160,
            WidthRequest = SystemInfo.Current.IsPhone ? 100 : 160,
            BorderSize = SelmerelSizes.EffectRendererBorder,
            WithTitle = true,
            TitleText = target.Name,
            IsFillFrame = true,
            IsIconStretched = SystemInfo.Current.IsPhone,
        };
        icon.SetTarget(target);

        _descriptionLabel = new SelmerelMicroLabel { LineBreakMode = LineBreakMode.WordWrap, VerticalTextAlignment = TextAlignment.Center };
        Init(icon, _descriptionLabel);
    }

    protected override void OnClicked()
    {
        TargetSelected?.Invoke(_target);
    }
}
