/*
 * Restricts the edited string to the versions the persister lists for the X12 dialect.
 */
using System.ComponentModel;

namespace Selmerel.Edi
{
	public class VersionConverter : BaseConverter
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(EdiPersister.GetDialectInfo("X12").Versions);
		}
	}
}
