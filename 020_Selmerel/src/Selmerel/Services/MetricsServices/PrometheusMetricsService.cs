/*
 * Implements the metrics abstraction on the prometheus-net library. Each factory method registers
 * a metric through the static Metrics class and wraps it, so callers depend only on IGauge,
 * ICounter and IHistogram. Each wrapper holds one library metric and sends every update to either
 * a labelled child series or the base series, depending on whether label values were passed.
 */
using Prometheus;

namespace Selmerel.Services.MetricsServices
{
    public class PrometheusMetricsService : IMetricsService
    {
        public IGauge CreateGauge(string name, string description, string[]? labelNames = null, double[]? buckets = null)
        {
            // A null labelNames array creates an unlabelled gauge. Any non-null array, even an
            // empty one, is passed on as the label names.
            var g = labelNames != null
                ? Metrics.CreateGauge(name, description, labelNames)
                : Metrics.CreateGauge(name, description);
            return new PrometheusGaugeWrapper(g);
        }
        public ICounter CreateCounter(string name, string description, string[]? labelNames = null)
        {
            var c = labelNames != null
                ? Metrics.CreateCounter(name, description, labelNames)
                : Metrics.CreateCounter(name, description);
            return new PrometheusCounterWrapper(c);
        }
        public IHistogram CreateHistogram(string name, string description, string[]? labelNames = null, double[]? buckets = null)
        {
            // Buckets fall back to ExponentialBuckets(1, 2, 10) when they are null or empty. That
            // gives upper bounds 1, 2, 4, 8, 16, 32, 64, 128, 256 and 512, since each bound
            // doubles the previous one, starting at 1, for 10 bounds.
            var b = buckets != null && buckets.Length > 0
                ? buckets
                : Histogram.ExponentialBuckets(1, 2, 10);
            // The same bucket array b is used whether or not the histogram has labels. Only
            // LabelNames differs between the two configurations.
            var h = labelNames != null
                ? Metrics.CreateHistogram(name, description, new HistogramConfiguration { LabelNames = labelNames, Buckets = b })
                : Metrics.CreateHistogram(name, description, new HistogramConfiguration { Buckets = b });
            return new PrometheusHistogramWrapper(h);
        }
    }

    internal class PrometheusGaugeWrapper : IGauge
    {
        private readonly Gauge _gauge;
        public PrometheusGaugeWrapper(Gauge gauge) => _gauge = gauge;
        public void Set(double value, params string[] labels)
        {
            // Non-empty labels select the child series for those label values through WithLabels.
            // With no labels the base series is updated, so a labelled gauge updated without
            // labels touches only its unlabelled series.
            if (labels != null && labels.Length > 0)
                _gauge.WithLabels(labels).Set(value);
            else
                _gauge.Set(value);
        }
        public void Inc(double increment = 1, params string[] labels)
        {
            if (labels != null && labels.Length > 0)
                _gauge.WithLabels(labels).Inc(increment);
            else
                _gauge.Inc(increment);
        }
        public void Dec(double decrement = 1, params string[] labels)
        {
            if (labels != null && labels.Length > 0)
                _gauge.WithLabels(labels).Dec(decrement);
            else
                _gauge.Dec(decrement);
        }
    }

    internal class PrometheusCounterWrapper : ICounter
    {
        private readonly Counter _counter;
        public PrometheusCounterWrapper(Counter counter) => _counter = counter;
        public void Inc(double increment = 1, params string[] labels)
        {
            // Both branches pass on the increment unchanged. A call with no labels, such as
            // Inc(5), adds 5 to the base series.
            if (labels != null && labels.Length > 0)
                _counter.WithLabels(labels).Inc(increment);
            else
                _counter.Inc(increment);
        }
    }

    internal class PrometheusHistogramWrapper : IHistogram
    {
        private readonly Histogram _histogram;
        public PrometheusHistogramWrapper(Histogram histogram) => _histogram = histogram;
        public void Observe(double value, params string[] labels)
        {
            // Observe records the value into the bucket for the matching label series. For
            // example, 3 with the default buckets falls under the bound 4.
            if (labels != null && labels.Length > 0)
                _histogram.WithLabels(labels).Observe(value);
            else
                _histogram.Observe(value);
        }
    }
}
