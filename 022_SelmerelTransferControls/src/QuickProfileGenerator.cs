/*
 * Reads profiling results for a dataflow document and preview action from a DataflowProfileEngine
 * and reshapes them into one entry per field. GetValues keeps only the requested statistic columns
 * for each field, and QuickProfieResult.ToString renders those entries as a comma-separated run of
 * JSON-like objects. Each call to GetValues fetches fresh view data from the engine.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferControls
{
    public class QuickProfileGenerator
    {
        private DataflowProfileEngine _profileEngine;

        public QuickProfileGenerator(DataflowDocument document, string previewAction)
        {
            _profileEngine = new DataflowProfileEngine(document, previewAction);
        }

        public AObject GetData()
        {
            return _profileEngine.GetViewData();
        }

        public QuickProfieResult GetValues(string[] columns)
        {
            var profileInfo = new QuickProfieResult();

            // Fields are the members of the first member of the first row; each field's first
            // value is taken as its name and must be a string. A repeated name makes
            // Dictionary.Add throw.
            foreach (var m in GetData().rows[0].members[0].members)
            {
                var name = (string)m.values[0].value;

                profileInfo.Add(name, new List<KeyValuePair<string, string>>());

                foreach (ADataValue v in m.values)
                {
                    // Value names are lower-cased before the lookup, so the requested columns must
                    // be given in lower case to match.
                    if (columns.Contains(v.name.ToLower()))
                    {
                        profileInfo[name].Add(new(v.name, v.value?.ToString() ?? string.Empty));
                    }
                }
            }

            return profileInfo;
        }
    }

    public class QuickProfieResult : Dictionary<string, List<KeyValuePair<string, string>>>
    {
        /// <summary>
        /// Each trailing comma is trimmed after each object and once more after the loop, so one
        /// field "a" with ("min","1") gives {"fieldName": "a","min": "1"}; an empty result gives an
        /// empty string.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var kp in this)
            {
                sb.Append('{');
                sb.AppendFormat(@"""fieldName"": ""{0}"",", kp.Key);
                foreach (var item in kp.Value)
                {
                    sb.AppendFormat(@"""{0}"": ""{1}"",", item.Key, item.Value);
                }

                sb.Remove(sb.Length - 1, 1);
                sb.Append("},");
            }

            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);


            return sb.ToString();
        }
    }
}
