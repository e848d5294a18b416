/*
 * Builds the one-field layout that CounterReader uses: named after the item, with an integer
 * "Counter" field.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;

class CounterReaderLayoutBuilder
{
    private readonly IHasCounterConfig _itemData;
    
    internal CounterReaderLayoutBuilder(IHasCounterConfig itemData)
    {
        _itemData = itemData;
    }
    
    internal RecordLayout BuildLayout()
    {
        var layout = new RecordLayout()
        {
            Name = _itemData.Name
        };

        // This name must match the field CounterReader fills with SetValue.
        layout.AddField("Counter", DataType.Integer);
        
        return layout;
    }
}
