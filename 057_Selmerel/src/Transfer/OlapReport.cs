using Selmerel.Core;

namespace Selmerel.Transfer
{
	/// <summary>
	/// An OLAP report of a report document, held by name in an <see cref="OlapReportList"/>.
	/// </summary>
	public class OlapReport : NamedBase
	{
	}
}
