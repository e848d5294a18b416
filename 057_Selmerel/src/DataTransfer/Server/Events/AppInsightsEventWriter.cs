/*
 * Sends buffered events to Application Insights through a TelemetryClient; buffering and flush
 * timing come from the base class defaults. For each batch, exception events that still hold their
 * original exception are also reported as exceptions, and every event is sent as a custom event
 * whose properties are its non-empty data items. Failures while sending a single event are written
 * to the console rather than thrown. Disposing the writer flushes the telemetry client.
 */
using Selmerel.Core;
using Selmerel.Events;
using Microsoft.ApplicationInsights;
using System;
using System.Collections.Generic;

namespace Selmerel.DataTransfer.Server.Events
{
    public class AppInsightsEventWriter : FileBufferedEventWriter
    {
        private readonly TelemetryClient _telemetryClient;

        /// <summary>
        /// runId and tempFilePath let a new writer continue the run and buffer file of the writer
        /// it replaces.
        /// </summary>
        public AppInsightsEventWriter(TelemetryClient telemetryClient, Guid? runId = null, FilePath tempFilePath = null)
            : base(DefaultFlushInterval, DefaultMaxBufferSize, runId, tempFilePath)
        {
            _telemetryClient = telemetryClient;
        }

        public override void SetEventSource(IEnumerable<BaseEvent> baseEvents)
        {
            foreach (var evt in baseEvents)
            {
                // Only events whose Source is blank get an EventSource, chosen by whether the
                // process runs as the server; events that already have a Source are left
                // unchanged.
                if (string.IsNullOrWhiteSpace(evt.Source))
                {
                    evt.EventSource = JaldaLinContext.IsServer ? EventSource.Server : EventSource.Client;
                }
            }
        }

        public override void Write(List<BaseEvent> baseEvents)
        {
            foreach (var evt in baseEvents)
            {
                // Exception events go to both channels: TrackException here and a custom event
                // through Write below.
                if (evt is ExceptionEvent exceptionEvent && exceptionEvent.OriginalException != null)
                {
                    TrackException(exceptionEvent);
                }

                Write(evt);
            }
        }

        private void TrackException(ExceptionEvent exceptionEvent)
        {
            // The global properties are copied into a new dictionary so adding TenantName does not
            // change the client's shared context; a null tenant name is sent as an empty string.
            var dict = new Dictionary<string, string>(_telemetryClient.Context.GlobalProperties)
            {
                ["TenantName"] = exceptionEvent.TenantName ?? string.Empty
            };
            
            _telemetryClient.TrackException(exceptionEvent.OriginalException, dict);
        }

        private void Write(BaseEvent evt)
        {
            try
            {
                // Empty values are skipped, so a property missing from an event in Application
                // Insights means it had no value; a repeated key keeps the last value.
                var dict = new Dictionary<string, string>(8);
                foreach (var (key, value) in evt.GetEventDataItems())
                {
                    if (string.IsNullOrEmpty(value))
                        continue;

                    dict[key] = value;
                }

                _telemetryClient.TrackEvent(evt.ClassName, dict);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Failed to write event {evt.ClassName}: {ex}");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The telemetry client is flushed after the base dispose, so anything tracked during
            // base disposal is still sent.
            base.Dispose(disposing);
            _telemetryClient.Flush();
        }
    }
}
