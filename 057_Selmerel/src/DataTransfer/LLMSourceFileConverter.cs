/*
 * Prepares the pieces for turning LLM fine-tune data into JSON Lines. It maps prompter fields onto
 * the model's fields, builds an expression that renders each record as one JSON object, and
 * defines a writer with a single string field. AddExpressionToOutputFieldForJsonlConversion
 * fetches the prompter's mapping and turns its keys into that expression. It then appends the
 * expression to the model layout as the output-only field_output, the same name SetWriterOptions
 * gives the writer's sole field.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public class LLMSourceFileConverter
{
    private readonly IPrompterFieldsMapping _prompterFieldsMapping;

    public LLMSourceFileConverter(IPrompterFieldsMapping prompterFieldsMapping)
    {
        _prompterFieldsMapping = prompterFieldsMapping;
    }

    public Dictionary<string, string> EstablishFieldMapping(Dictionary<string, string> mapping,
        DataflowItemDataLLMFinetune llmModel)
    {
        // Keys are copied to a list so the loop can address them by position. Key i receives
        // llmModel.Fields[i], so Fields needs at least as many entries as the mapping. With keys
        // {Q, A} and Fields [prompt, completion], Q maps to prompt and A maps to completion.
        var keys = mapping.Keys.ToList();

        for (int i = 0; i < keys.Count; i++)
        {
            mapping[keys[i]] = llmModel.Fields[i];
        }

        return mapping;
    }

    /// <summary>
    /// Builds a string expression that produces one JSON object per record. For keys A and B the
    /// result has the form '{"A": "' + ReplaceAll(A, ...) + '", "B": ...}'. Each field value is
    /// inlined with its backslashes, double quotes and line breaks escaped.
    /// </summary>
    public string AddJsonlConverterExpression(Dictionary<string, string> layout)
    {
        // jsonQuote closes the string literal right after the opening JSON quote, and jsonQuote2
        // reopens it just before the closing one. This lets the escaped field value be spliced in
        // as an expression.
        var jsonQuote = @" ""' ";
        var jsonQuote2 = @" '"" ";

        var curlyBracketOpen = "'{";
        var curlyBracketEnd = @"}'";
        var expression = "";

        for (int i = 0; i < layout.Count; i++)
        {
            // Backslashes are escaped first. Escaping them later would double the backslashes just
            // added for quotes and line breaks. Each key serves both as the JSON name and as the
            // field reference inside ReplaceAll.
            expression += @"""" + layout.ElementAt(i).Key + @"""" + ":" + jsonQuote +
                          $" + ReplaceAll(ReplaceAll(ReplaceAll(ReplaceAll( {layout.ElementAt(i).Key} , \"\\\\\", \"\\\\\\\\\"), \"\\\"\", \"\\\\\\\"\"), \"\\n\", \"\\\\n\"), \"\\r\", \"\\\\r\")+ " + jsonQuote2 + ",";
        }

        // The trailing comma is trimmed before wrapping, and an empty layout yields '{}'.
        expression = curlyBracketOpen + expression.TrimEnd(',') + curlyBracketEnd;

        return expression;
    }

    public void SetWriterOptions(out DelimitedWriterOptions option, out DelimitedLayout layout)
    {
        option = new DelimitedWriterOptions
        {
            FieldDelimiter = "{}",
            QuoteChar = '\0',
            FirstRowContainsHeaders = false
        };

        layout = new DelimitedLayout
        {
            WriterOptions = option
        };

        layout.AddField(new DelimitedLayoutField()
        {
            Name = "field_output",
            IsInput = true,
            IsOutput = true,
            DataType = Core.DataType.String
        });
    }


    public void AddExpressionToOutputFieldForJsonlConversion(LLMPrompter selectedPrompter,
        DataflowItemDataLLMFinetune llmModel)
    {
        var mappings = _prompterFieldsMapping.GetPrompterFieldMapping(selectedPrompter);

        var expression = AddJsonlConverterExpression(mappings);

        llmModel.Layout.Fields.Add(new RecordField
        {
            Name = "field_output",
            IsInput = false,
            IsOutput = true,
            Expression = expression,
            DataType = Core.DataType.String
        });
    }
}
