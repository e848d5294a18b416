/*
 * A string name/value pair, and a NamedObjectList of them that works as a keyed store: SetValue
 * overwrites or appends, and GetValue reads.
 */
namespace Selmerel.Core
{
	[Serializable]
	public class CustomProperty : INamed
	{
		#region Private data members

		string _Name;
		string _Value;

		#endregion
		
		#region Constructors
		
		public CustomProperty() 
		{
		}

		public CustomProperty(string name, string value)
		{
			Name = name;
			Value = value;
		}

		#endregion

		#region Public properties

		public string Value 
		{
            get 
			{ 
				return _Value;
			} 
            set 
			{ 
				_Value = value;
			}
		}

		public string Name 
		{
			get 
			{ 
				return _Name;
			} 
			set 
			{ 
				_Name = value; 
			}
		}

		#endregion
	}

	[Serializable]
	public class CustomPropertyList : NamedObjectList<CustomProperty> 
	{	
		public void SetValue(string name, string value)
		{
            // When TryGet finds the name, the existing entry is changed in place, so calling
            // SetValue twice with one name leaves a single entry.
            if (TryGet(name, out CustomProperty property))
            {
                property.Value = value;
            }
            else
            {
                Add(new CustomProperty { Name = name, Value = value });
            }
        }

        public string GetValue(string name)
		{
            if (TryGet(name, out CustomProperty property))
            {
                return property.Value;
            }

            // A missing name and a stored null both yield null.
            return null;

        }
	}
}
