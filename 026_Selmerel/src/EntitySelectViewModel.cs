/*
 * Bindable item with a name and three flags, built on CheckableObject; each setter stores the
 * value and then calls the inherited OnPropertyChanged with the property's name, with no equality
 * check, so assigning an unchanged value still notifies listeners.
 */
using System.Runtime.CompilerServices;
using Selmerel.Core;

public class EntitySelectViewModel : CheckableObject
{
	private string _name;

	private bool _dimension;

	private bool _fact;

	private bool _autoDetect;

	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			_name = value;
			OnPropertyChanged("Name");
		}
	}

	public bool Dimension
	{
		get
		{
			return _dimension;
		}
		set
		{
			_dimension = value;
			OnPropertyChanged("Dimension");
		}
	}

	public bool Fact
	{
		get
		{
			return _fact;
		}
		set
		{
			_fact = value;
			OnPropertyChanged("Fact");
		}
	}

	public bool AutoDetect
	{
		get
		{
			return _autoDetect;
		}
		set
		{
			_autoDetect = value;
			OnPropertyChanged("AutoDetect");
		}
	}
}
