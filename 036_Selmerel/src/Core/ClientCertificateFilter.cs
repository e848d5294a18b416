using System;

namespace Selmerel.Core;

/// <summary>
/// Filters the ClientCertificate table by exact Domain match.
/// </summary>
[Serializable]
[PersistableTable(TableName = "ClientCertificate")]
public class ClientCertificateFilter : PersistableFilterBase
{
	[PersistableFilterColumn(Operator = FilterOperator.Equal)]
	public string Domain { get; set; }
}
