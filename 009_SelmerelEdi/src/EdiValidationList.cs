using System;
using System.Collections.Generic;

namespace Selmerel.Edi
{
	/// <summary>
	/// The syntax rules of a segment, in the order they were read.
	/// </summary>
	[Serializable]
	public class EdiValidationList : List<EdiValidationRule>
	{
	}
}
