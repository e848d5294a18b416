/*
 * Plain settings holder for the workflow item registered under the "DbVerify" template name: three
 * boolean flags and two date bounds, with no behavior of its own.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System.ComponentModel.DataAnnotations;

namespace  Selmerel.Transfer.Workflow;

[FlowTemplateName("DbVerify")]
public class WorkflowItemDataDbVerify : WorkflowItemDataBuiltIn
{
  public bool IdentifyCurrentRowOverlap { get; set; }
  
  public DateTime MinEffectiveDate { get; set; }
  
  public DateTime MaxExpiryDate { get; set; }
  
  public bool CheckReferentialIntegrity { get; set; }
  
  public bool CheckForDistinctSurrogateKey { get; set; }
}
