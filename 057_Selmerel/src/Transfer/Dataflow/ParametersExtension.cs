/*
 * Turns every RecordField of a layout into a REST parameter description, skipping other field
 * types, and keeps field order.
 */
using Selmerel.Core;
using System.Linq;

namespace Selmerel.Transfer.Dataflow
{
	public static class ParametersExtension
	{
		public static RestParameterPropertiesList RequestParameters(RecordLayout recordLayout)
		{
			RestParameterPropertiesList paramsList = new RestParameterPropertiesList();

			recordLayout.Fields.OfType<RecordField>().ForEach(field =>
			{
				// IsMapAllowed follows CanWrite, and the field's default value becomes the
				// parameter's Value.
				var options = new RestParameterProperties
				{
					Name = field.Name,
					DataType = field.DataType,
					Format = field.Format,
					Description = field.Description,
					IsMapAllowed = field.CanWrite,
					IsRequired = field.RestParameterRequired,
					Value = field.DefaultValue,
					ParameterType = field.ParameterType
				};
				paramsList.Add(options);
			});

			return paramsList;
		}
	}
}
