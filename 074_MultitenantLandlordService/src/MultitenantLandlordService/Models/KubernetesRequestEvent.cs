using Selmerel.Events;
using k8s.Models;

namespace MultitenantLandlordService.Models;

/// <inheritdoc />
public class KubernetesRequestEvent : IntegrationEvent
{
    /// <inheritdoc />
    public override EventType EventType => EventType.Info;

    /// <inheritdoc />
    public override EventVerbosity Verbosity => EventVerbosity.Information;

    /// <summary>
    /// Returns an instance of the event
    /// </summary>
    public KubernetesRequestEvent()
    {
        // Every instance is tagged as coming from the server, including ones built by the other
        // constructor.
        EventSource = Selmerel.Events.EventSource.Server;
    }

    /// <summary>
    ///     Returns an instance of the event
    /// </summary>
    public KubernetesRequestEvent(AdmissionResponse admissionResponse, string workerName) : this()
    {
        WorkerPodName = workerName;
        // Copied into a DTO holding only Allowed and Warnings.
        AdmissionResponse = new(admissionResponse);
    }

    public AdmissionResponseDto AdmissionResponse { get; set; }

    public string WorkerPodName { get; set; }

    /// <inheritdoc />
    public override IEnumerable<(string Name, string Value)> GetEventDataItems()
    {
        return base.GetEventDataItems().Concat(new[]
        {
            Item(WorkerPodName, nameof(WorkerPodName)),
            Item(AdmissionResponse, nameof(AdmissionResponse)),
        });
    }
}

/// <summary>
/// Encapsulates <see cref="AdmissionResponse"/> properties.
/// </summary>
public record AdmissionResponseDto(bool Allowed, string[] Warnings)
{
    /// <inheritdoc cref="AdmissionResponseDto"/>
    public AdmissionResponseDto(AdmissionResponse admissionResponse)
        : this(admissionResponse.Allowed, admissionResponse.Warnings ?? [])
    {
    }

    /// <inheritdoc />
    public override string ToString()
    {
        // The warnings part is omitted when there are none, giving just "Allowed: True" for
        // example.
        var warnings = Warnings.Length != 0 ? $", Warnings: {string.Join(", ", Warnings)}" : string.Empty;
        return $"Allowed: {Allowed}{warnings}";
    }
}
