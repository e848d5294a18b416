/*
 * A reader that yields records with a single "Counter" field. It starts at StartValue plus
 * IncrementBy, steps by IncrementBy, and stops after MaxIterations records.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

class CounterReader : BaseReader
{
    private long _counter;
    private long _iterations;
    private readonly IHasCounterConfig _itemData;
    private readonly BaseLayout _layout;
    public CounterReader(IHasCounterConfig itemData)
    {
        _itemData = itemData;
        _layout = new CounterReaderLayoutBuilder(itemData).BuildLayout();

        _counter = itemData.StartValue;
    }

    public override void Open()
    {
    }

    /// <summary>
    /// The counter and iteration count advance before the limit check. Example: StartValue 0,
    /// IncrementBy 2, MaxIterations 3 gives 2, 4, 6, then null. A MaxIterations of 0 or less yields
    /// no records.
    /// </summary>
    protected override RecordObject ReadNextRecord()
    {
        var record = new RecordObject(_layout.Meta);
        _counter += _itemData.IncrementBy;
        _iterations++;
        
        if (_iterations > _itemData.MaxIterations)
            return null;

        record.SetValue("Counter", _counter);

        return record;
    }
}
