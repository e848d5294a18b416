/*
 * Per-row outcome of an insert, update, upsert or delete: action, status, returned Id and error
 * details.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Database.SalesforceRestV1;

public class RowResult
{
  public enum DbAction
  {
    Insert,
    Update,
    Delete
  }

  public DbAction Action;
  public string ErrorField;
  public List<ErrorDetail> Errors;
  public string Id;

  public RowResult()
  {
  }

  public static readonly RowResult Success = new RowResult();

  public RowStatus Status;
}
