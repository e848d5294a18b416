/*
 * Pairs a name with an untyped value held in a public field.
 */
using System.Diagnostics;

namespace Selmerel.Core;

[Serializable]
[DebuggerDisplay("{name}={value}")]
public class ADataValue : ABase
{
	public object value;
}
