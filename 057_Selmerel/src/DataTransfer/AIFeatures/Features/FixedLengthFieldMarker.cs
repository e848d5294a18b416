/*
 * Builds a FixedLayout for fixed-width text by asking a language model twice. BuildLayout first
 * calls Detect, whose prompt returns JSON with field names and a header flag, and adds one field
 * per name. FindStartPositions then sends the data under PromptName and expects comma-separated
 * values on each line. It pads rows to an equal column count, and each column's longest value
 * becomes the matching field's Length before CalculateFieldLengths runs.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer.AIFeatures.Features
{
    public class FixedLengthFieldMarker : OpenAiProcessor
    {
        /// <summary>
        /// Detect uses this prompt name, while FindStartPositions uses PromptName.
        /// </summary>
        public const string FieldNamePromptName = "FixedLengthFieldNames";
        public const string DataContainsHeader = "data_contains_header";

        public FixedLengthFieldMarker(AiPromptManager manager) : base(manager)
        {

        }
        protected override string PromptName { get => "FixedLengthFieldMarker"; }
        public FixedLengthFieldMarker(AiPromptManager manager, AiSdk? sdk  = null): base(manager, sdk)
        {
            
        }

        /// <summary>
        /// Returns the model's raw reply, which BuildLayout expects to be JSON shaped like
        /// FieldNames.
        /// </summary>
        public async Task<string?> Detect(string data)
        {
            var prompt = PromptManager.Get(FieldNamePromptName, data);
            var result = await GetResult(prompt);
            return result;
        }

        public async Task<FixedLayout?> BuildLayout(string data)
        {
            var detectDataStructureAsync = Detect(data);

            // Awaits Detect so that the thread is not blocked while the model call runs.
            var fieldInfo = JsonConvert.DeserializeObject<FieldNames>(await detectDataStructureAsync);
            var layout = new FixedLayout();
            layout.ReaderOptions.FirstRowContainsHeaders = fieldInfo.has_headers;

            // Names pass through MakeValidName, so a layout field name can differ from the model's
            // text. Fields keep the order of field_names, and FindStartPositions pairs fields with
            // reply columns by that position.
            foreach (var fieldName in fieldInfo.field_names)
            {
                layout.Fields.Add(new FixedLayoutField()
                {
                    Name = Common.MakeValidName(fieldName)
                });
            }
            await FindStartPositions(data, layout);

            layout.CalculateFieldLengths();
            return layout;
        }

        public async Task FindStartPositions(string data, FixedLayout layout)
        {
            var prompt = PromptManager.Get(PromptName, data);

            var result = await GetResult(prompt);

            var lines = result.Split("\n");
            if (!lines.Any())
            {
                throw new TransferException("No data found");
            }

            // Each reply line becomes one record split on commas. The first record's values are
            // taken before padding and used to locate fields in the first line.
            var records = lines.Select(item => item.Split(",")).ToList();
            var firstRecordValues = records.First();

            // Padding has to come before GetMaxLengthForEachField, which sizes its array from the
            // first record and indexes every record by the same column position.
            MakeAllRecordsSameLength(records);
            var maxLengths = GetMaxLengthForEachField(records);

            var indices = new int[layout.Fields.Count];
            var index = 0;
            var sampleRecord = lines.First();
            // Each search starts just past the end of the previous field. Example: first line
            // "ab,cd", values ab and cd, max lengths 2 and 2; ab is found at 0, the next search
            // starts at 2, and cd is found at 3.
            for (var i = 0; i < layout.Fields.Count; i++)
            {
                indices[i] = sampleRecord.IndexOf(firstRecordValues[i], index, StringComparison.Ordinal);
                layout.Fields[i].Length = maxLengths[i];
                index = indices[i] + maxLengths[i];
            }
        }

        private int[] GetMaxLengthForEachField(IReadOnlyList<string[]> records)
        {
            //array to store the length for each index
            var lengths = new int[records[0].Length];

            //loop thru all the records
            for (var i = 0; i < records.Count; i++)
            {
                //get the current record
                var currentRecord = records[i];

                for (var j = 0; j < currentRecord.Length; j++)
                {
                    var length = currentRecord[j].Length;
                    //if the length at the current index is greater than the length already stored in the array
                    if (length > lengths[j])
                    {
                        //replace the value in the array
                        lengths[j] = length;
                    }
                }
            }

            return lengths;
        }

        /// <summary>
        /// Pads short rows with empty strings instead of nulls because GetMaxLengthForEachField
        /// reads Length on every cell. Example: rows [ab, c] and [x, yyy, z] become [ab, c, ""] and
        /// [x, yyy, z], which gives max lengths 2, 3 and 1.
        /// </summary>
        private void MakeAllRecordsSameLength(List<string[]> records)
        {
            var max = records.Max(item => item.Length);

            for (var i = 0; i < records.Count; i++)
            {
                var record = records[i];
                if (record.Length < max)
                {
                    var destArray = new string[max];
                    record.CopyTo(destArray, 0);

                    for (var j = record.Length; j < max; j++)
                    {
                        destArray[j] = "";
                    }

                    records[i] = destArray;
                }
            }
        }
    }
}
