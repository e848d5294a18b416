/*
 * Names three outcomes; OK is the default zero value.
 */
namespace DynamicsCrm.Ado.Net
{
  public enum DynRowStatus
  {
    OK,
    Failed,
    SchemaViolation,
  }
}
