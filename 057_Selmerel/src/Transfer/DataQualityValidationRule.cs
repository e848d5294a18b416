/*
 * Validation rule with an added ValidityStatus, serialized as an XML element of type
 * DataQualityRuleStatus.
 */
using System;
using System.Xml.Serialization;

using Selmerel.Core;
using Selmerel.DataTransfer;


namespace Selmerel.Transfer
{
	[Serializable]
	public class DataQualityValidationRule : ValidationRule
	{
		public DataQualityValidationRule() { }

		[XmlElement]
		public DataQualityRuleStatus ValidityStatus { get; set; }
	}
}
