using System.Reflection;
using System.Text;

namespace Selmerel.Core;

public static class ObjectToDelimited
{
	/// <param name="type">The type object whose properties will be added as a header. 
	/// In real world you should not pass type of anonymous types since they look ugly in header</param>
	public static string GetDelimitedHeader(Type type, bool propertiesOnly = true, string delimiter = ",")
	{
		var sb = new StringBuilder();
		foreach (var member in GetMembers(type, propertiesOnly))
		{
			if (sb.Length > 0)
			{
				sb.Append(delimiter);
			}

			sb.Append(member.Name);
		}

		return sb.ToString();
	}

	private static IEnumerable<MemberInfo> GetMembers(Type type, bool propertiesOnly)
	{
		// Returns public instance and static members. Header and data share this filter, so
		// columns line up for the same runtime type and flag.
		return type.GetMembers()
			.Where(item => item.MemberType.HasFlag(MemberTypes.Property) ||
			               (!propertiesOnly && item.MemberType.HasFlag(MemberTypes.Field)));
	}

	public static string GetDelimitedData(object obj, bool propertiesOnly = true, string delimiter = ",")
	{
		var sb = new StringBuilder();

		// Uses the runtime type, so the header must be built from obj.GetType(), not from a
		// declared base type.
		foreach (var member in GetMembers(obj.GetType(), propertiesOnly))
		{
			if (sb.Length > 0)
			{
				sb.Append(delimiter);
			}

			var tempValue = member.GetMemberValue(obj);
			// if the value already contains the delimiter, wrap it in quotes.
			if (tempValue is string text && text.Contains(delimiter))
			{
				tempValue = $"\"{text.Replace("\"", "\"\"")}\"";
			}

			sb.Append(tempValue);
		}

		return sb.ToString();
	}
}
