/*
 * A subscriber that starts out listening and keeps the shared insight service from its
 * constructor. It declares its own EventRaised overload that takes a ServerEvent, in addition to
 * the base overload.
 */
using Selmerel.DataContracts.Events.EventManager;
using Selmerel.Events;
using Selmerel.Services.MetricsServices;
using Selmerel.Core;

namespace Selmerel.Services.MetricsServices;

public class ServerEventSubscriber : BaseEventSubscriber
{
    public override string Name => "ServerEventSubscriber";
    public override bool IsListening { get; protected set; } = true;

    private readonly CommonApplicationInsightService _insightService;

    public ServerEventSubscriber(CommonApplicationInsightService insightService)
    {
        _insightService = insightService;
    }

    public void EventRaised(ServerEvent serverEvent)
    {
    }
}
