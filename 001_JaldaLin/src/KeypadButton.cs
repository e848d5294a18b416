namespace JaldaLin;

/// <summary>
/// A button used by the keypad. Supports <see cref="JaldaLin.Keypad.IKeypadButton"/> interface.
/// </summary>
public class KeypadButton : SelmerelButton, JaldaLin.Keypad.IKeypadButton
{
    /// <summary>
    /// Constructed like the other wizard buttons with false passed to the base.
    /// </summary>
    public KeypadButton() : base(false)
    {
    }

    /// <summary>
    /// Exposes the <see cref="Text"/> via <see cref="JaldaLin.Keypad.IKeypadButton"/>.
    /// </summary>
    string JaldaLin.Keypad.IKeypadButton.Text
    {
        get { return base.Text; }
        set { base.Text = value; }
    }

    /// <summary>
    /// The shortcut of this button.
    /// </summary>
    public string Shortcut { get; set; }

    /// <summary>
    /// The token of this button.
    /// </summary>
    public JaldaLin.Keypad.Token Token
    {
        get; set;
    }
}
