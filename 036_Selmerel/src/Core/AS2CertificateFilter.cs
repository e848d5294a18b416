/*
 * Filter over the AS2Certificate table that matches rows whose AS2ID equals the given value.
 */
using System;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "AS2Certificate")]
public class AS2CertificateFilter : PersistableFilterBase
{
	[PersistableFilterColumn(Operator = FilterOperator.Equal)]
	public string AS2ID { get; set; }
}
