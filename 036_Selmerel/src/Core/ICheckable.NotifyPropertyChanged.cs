using System.ComponentModel;

namespace Selmerel.Core {
/// <summary>
/// Raises change notifications so bound views follow the checked state.
/// </summary>
public interface ICheckable : INotifyPropertyChanged{
	/// <summary>
	/// Gets or sets IsChecked.
	/// </summary>		
	bool IsChecked { get; set;}
}


		}
