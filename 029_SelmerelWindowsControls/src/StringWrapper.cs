/*
 * Wraps strings in objects that raise PropertyChanged when their value is set, so bound controls
 * can see edits to a string.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Selmerel.WindowsControls
{
	public class StringWrapper : INotifyPropertyChanged
	{
		private string _value;

		/// <summary>
		/// Produces one wrapper per entry, in the same order; a null list throws when ForEach is
		/// called.
		/// </summary>
		public static List<StringWrapper> WrapStrings(List<string> list)
		{
			var collection = new List<StringWrapper>();
			list.ForEach(value => {
				collection.Add(new StringWrapper(value));
			});
			return collection;
		}
		public StringWrapper(string value)
		{
			Value = value;
		}

		public StringWrapper()
		{
		}
		public string Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Raised on every set, even when the new value equals the old one.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
