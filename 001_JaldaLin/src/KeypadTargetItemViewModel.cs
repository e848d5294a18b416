namespace JaldaLin;

/// <summary>
/// A view model for <see cref="KeypadTargetItemView"/>.
/// </summary>
public class KeypadTargetItemViewModel: ViewModelBase
{
    /// <summary>
    /// Only IsSelected, IsIdentifyActive and Text raise change notifications; Type, SetSize and
    /// ProdId are fixed at construction.
    /// </summary>
    private bool _isSelected;
    private bool _isIdentifyActive;
    private string _text;
    
    /// <summary>
    /// Whether the coresponding <see cref="KeypadTarget" /> is selected.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
    
    /// <summary>
    /// Whether <see cref="KeypadTarget.IsIdentifyActive"/> of the corresponding <see cref="KeypadTarget"/> is true.
    /// </summary>
    public bool IsIdentifyActive
    {
        get => _isIdentifyActive;
        set => SetProperty(ref _isIdentifyActive, value);
    }

    /// <summary>
    /// <see cref="KeypadTarget.Name"/> of the <see cref="KeypadTarget"/> that represents the button.
    /// </summary>
    public string Text
    {
        get => _text;
        set => SetProperty(ref _text, value);
    }

    /// <summary>
    /// <see cref="KeypadTarget.Type"/> of the corresponding <see cref="KeypadTarget" />.
    /// </summary>
    public TargetTypes Type { get; }

    /// <summary>
    /// <see cref="KeypadTarget.SetSize"/> of the corresponding <see cref="KeypadTarget" />.
    /// </summary>
    public int SetSize { get; }
    
    /// <summary>
    /// <see cref="KeypadTarget.ProdId"/> of the corresponding <see cref="KeypadTarget" />.
    /// </summary>
    public int ProdId { get; }

    /// <summary>
    /// Keeps the source target so handlers receiving this view model can act on it.
    /// </summary>
    public JaldaLin.Keypad.KeypadTarget Target { get; }
    /// <summary>
    /// Initialize using a <see cref="KeypadTarget" /> from Selmerel keypad.
    /// </summary>
    public KeypadTargetItemViewModel(JaldaLin.Keypad.KeypadTarget target)
    {
        // Type is stored as an int on the target and cast back to TargetTypes here.
        Type = (TargetTypes)target.Type;
        SetSize = target.SetSize;
        IsIdentifyActive = target.IsIdentifyActive;
        // Text holds the localized target name, not the raw Name.
        Text = Localization.Localize(target.Name);
        ProdId = target.ProdId;

        Target = target;
    }
}
