using System.Xml.Serialization;
using Selmerel.Core.Functions;

namespace Selmerel.Core
{
	/// <summary>
	/// Describes how a member is serialized relative to the object that contains it.
	/// </summary>
	public interface IEmbeddedMember
	{
		/// <summary> 
		/// This property determines if the member is part of a whole.  If so,
		/// then it becomes attached to the parent's shell on serialization.
		/// </summary>
		bool IsPrimitiveValueCollection { get;}

		/// <summary>
		/// Separate from IsPrimitiveValueCollection; the two flags are reported independently.
		/// </summary>
		bool IsEmbeddedMember { get; }
	}
}
