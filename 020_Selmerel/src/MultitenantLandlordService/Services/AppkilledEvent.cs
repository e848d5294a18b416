/*
 * Info event raised at shutdown that adds the required Reason and the ExitCode to the base event's
 * name/value data items, after the base items.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Events;

namespace MultitenantLandlordService.Services;

public class AppKilledEvent : BaseEvent
{
  public override EventType EventType => EventType.SelmerelShutDown;
  public override EventCategory EventCategory => EventCategory.Info;
  public override EventVerbosity Verbosity { get; set; }
  public required string Reason { get; init; }
  public int ExitCode { get; set; }
  public override IEnumerable<(string Name, string Value)> GetEventDataItems()
  {
    return base.GetEventDataItems().Concat([
      Item(Reason),
      Item(ExitCode)
    ]);
  }
}
