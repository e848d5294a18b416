/*
 * Binds a stack entry's name, stacking option and category, and raises PropertyChanged on every
 * set. The setters chain. Setting Name sets StackingOption to "Stack", whose handler copies Name
 * into Category, and Category is then set to the name once more. Choosing "Repeat" clears
 * Category, and any other option restores it from Name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public class StackViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    private string _name;
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
            NameChanged(value);
        }
    }
    
    private void NameChanged(string name)
    {
        StackingOption = "Stack";
        Category = name;
    }
        
    private string _category;
    public string Category
    {
        get => _category;
        set
        {
            _category = value;
            OnPropertyChanged(nameof(Category));
        }
    }
        
    private string _stackingOption;
    public string StackingOption
    {
        get => _stackingOption;
        set
        {
            _stackingOption = value;
            OnPropertyChanged(nameof(StackingOption));
            StackingOptionChanged(value);
        }
    }

    /// <summary>
    /// Example: with Name "Sales", choosing "Repeat" makes Category empty, and choosing "Stack"
    /// afterwards makes it "Sales" again. The comparison is exact and case-sensitive, so "repeat"
    /// counts as a non-Repeat option.
    /// </summary>
    private void StackingOptionChanged(string stackingOption)
    {
        if(stackingOption == "Repeat") {
            Category = string.Empty;
            return;
        }
        Category = Name;
    }
}
