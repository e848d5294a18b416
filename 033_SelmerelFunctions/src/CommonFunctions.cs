/*
 * Plain data containers: two serializable, field-only classes and a family of property-bag test
 * objects that nest one another. ComplexTestObject is the only one with logic: a constructor that
 * derives an array and a validity check.
 */
namespace Selmerel.Functions
{
	[System.Serializable]
	public class StringParts
	{
		public string LastPart;
		public string Part1;
		public string Part10;
		public string Part2;
		public string Part3;
		public string Part4;
		public string Part5;
		public string Part6;
		public string Part7;
		public string Part8;
		public string Part9;
		public int TotalParts;
	}

	[System.Serializable]
	public class Page
	{
		public string Text;
		public int PageNumber;
	}

	public class ComplexTestObject
	{
		public ComplexTestObject() { }

		public ComplexTestObject(int intVal, string strVal)
		{
			IntVal = intVal;
			StringVal = strVal;
			// The array holds the value and the next two integers, so intVal 5 gives {5, 6, 7}.
			MultiIntVal = new int[] { intVal, intVal + 1, intVal + 2 };
		}

		public int IntVal { get; set; }
		public string StringVal { get; set; }
		public int[] MultiIntVal { get; set; }

		public bool IsValid()
		{
			// The parameterless constructor leaves IntVal at 0 and the other properties null, so
			// such an object fails this check.
			if (IntVal <= 0) return false;
			if (string.IsNullOrEmpty(StringVal)) return false;
			if (MultiIntVal == null || MultiIntVal.Length == 0) return false;
			return true;
		}
	}


	public class ComplexTestObject2
	{
		public bool boolVal { get; set; }
		public string stringVal{ get; set; }
	}
	public class ComplexTestObject3
	{
		public int intVal { get; set; }
		public string stringVal { get; set; }
		public ComplexTestObject2 complexVal1 { get; set; }
		public ComplexTestObject4 compleVal2 { get; set; }
	}
	public class ComplexTestObject4
	{
		public string stringVal1 { get; set; }
		public string stringVal2 { get; set; }
	}
}
