/*
 * Adds nothing to DbDataAdapter and inherits all its fill and update behaviour.
 */
using System.Data.Common;

namespace BigQuery.Ado.Net;

public class BqDataAdapter : DbDataAdapter
{
}
