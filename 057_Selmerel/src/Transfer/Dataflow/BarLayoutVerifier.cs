/*
 * Bar charts verify their single data field through DataFieldLayoutVerifier without extra rules.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer.Dataflow;

public class BarLayoutVerifier : DataFieldLayoutVerifier
{
    public BarLayoutVerifier(RecordLayout layout, PlotPropertiesBase plotProperties) 
        : base(layout, plotProperties)
    {
    }
}
