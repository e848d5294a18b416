/*
 * Wraps one enum value as an int ID plus a display Name for combo-box binding; Name reads the
 * EnumProcessor description, but its setter parses a member name, and EnumToList builds one
 * wrapper per enum value.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
	public class EnumComboBoxWrapper<t>
	{
		public int ID { get; set; }

		public string Name
		{
			get
			{
				return EnumProcessor.GetDescription(typeof(t), ID);
			}
			set
			{
				ID = (int)EnumProcessor.Parse(typeof(t), value);
			}
		}

		public EnumComboBoxWrapper(t value)
		{
			ID = (int)Enum.Parse(typeof(t), value.ToString());
		}

        public static List<EnumComboBoxWrapper<T0>> EnumToList<T0>()
        {
            Type enumType = typeof(T0);

            if (enumType.BaseType != typeof(Enum))
                throw new ArgumentException("T must be of type System.Enum");

            Array enumValArray = Enum.GetValues(enumType);

            List<EnumComboBoxWrapper<T0>> enumValList = new List<EnumComboBoxWrapper<T0>>();

            // Each element is unboxed as int, so an enum whose underlying type is not int throws
            // InvalidCastException here.
            foreach (int val in enumValArray)
            {
                enumValList.Add(new EnumComboBoxWrapper<T0>((T0)Enum.Parse(enumType, val.ToString())
            ));
            }

            return enumValList;
        }
    }
}
