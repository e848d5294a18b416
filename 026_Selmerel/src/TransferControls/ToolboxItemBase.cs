/*
 * A base class for toolbox entries, holding layout and state fields and a PropertyChanged helper.
 * These auto-properties raise nothing themselves, so only explicit OnPropertyChanged calls notify
 * listeners.
 */
using System.Runtime.CompilerServices;

namespace Selmerel.TransferControls;

using System.ComponentModel;

public class ToolboxItemBase : INotifyPropertyChanged
{
    public int Top { get; set; }

    public int Level { get; set; }

    public bool MouseOver { get; set; }

    public string Caption { get; set; }

    public bool Selected { get; set; }

    public string Name { get; set; }


    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
