/*
 * Records the outcome of a data flow run: read, written, error and warning counts, a per-action
 * list, and optional preview data. The copy constructor serves both Clone overloads. MailBodyEnd
 * extends the base mail text with an action table and the output variables. Instances are saved to
 * and loaded from XML files through XmlConverter.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.Net.Mail;
using System.Linq;
using Newtonsoft.Json;

namespace Selmerel.Core
{
	/// <summary>
	/// Monitors the overal flow of the data integration process.
	/// </summary>
	[Serializable]
    public class DataflowMonitoringInfo : FlowMonitoringInfoBase
    {
        /// <summary>
        /// Get-only and created with the instance, so it is never null; callers add to this list
        /// rather than replace it.
        /// </summary>
        public ActionMonitoringInfoList Actions { get; } = new ActionMonitoringInfoList();

        public DataflowMonitoringInfo()
        { }

        /// <summary>
        /// Copies the flow counts and actions. Trace items are copied
        /// only from startTrace onward; a negative startTrace copies none.
        /// </summary>
        public DataflowMonitoringInfo(DataflowMonitoringInfo info, int startTrace = -1)
            : base(info)
        {
            // Copies references, so the ActionMonitoringInfo objects are shared with the source
            // and a count changed in one shows in the other.
            Actions.AddRange(info.Actions);
            RecordsRead = info.RecordsRead;
            RecordsWritten = info.RecordsWritten;
            RecordsWithErrors = info.RecordsWithErrors;
            RecordsWithWarnings = info.RecordsWithWarnings;
            IsPushdown = info.IsPushdown;

            // A negative index stops here, after the counts and actions.
            if (startTrace < 0) return;

            // With startTrace 5 and eight source items, items 5, 6 and 7 are copied; a startTrace
            // at or beyond Count copies nothing.
            for (int i = startTrace; i < info.TraceItems.Count; i++)
            {
                TraceItems.Add(info.TraceItems[i]);
            }
        }

        /// <summary>
        /// Nmber of records read from all sources
        /// </summary>
        public int RecordsRead { get; set; }

        /// <summary>
        /// Get or set number of records written to all destiantions.
        /// </summary>
        public int RecordsWritten { get; set; }

        /// <summary>
        /// Defect entries logged for the entire flow.
        /// </summary>
        public int RecordsWithErrors { get; set; }

        /// <summary>
        /// Nuber of records with warnings
        /// </summary>
        public int RecordsWithWarnings { get; set; }

	    public PreviewResponse PreviewData { get; set; }
	  

        /// <summary>
        /// Computed on every read and kept out of XML and JSON serialization.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public override string MailBodyEnd
        {
            get
            {
                // Starts from the base text, which holds error detail only for a run terminated
                // due to error.
                var builder = new StringBuilder(base.MailBodyEnd);
                builder.Append(Strings.tableStylewidth100Tablelayoutauto);
                builder.Append(Strings.tr);
                builder.Append(string.Format("<th align=\"left\">{0}</th> <th align=\"left\">{1}</th> <th align=\"left\">{2}</th> <th align=\"left\">{3}</th>",
                    Strings.Action, Strings.Input, Strings.Processed, Strings.Errors));
                builder.Append(Strings.tr1);

                // One row per action, in list order, showing name, input, processed and error
                // counts.
                foreach (var action in Actions)
                {
                    builder.Append(Strings.tr);
                    builder.Append(string.Format("<td>{0}</td> <td>{1}</td> <td>{2}</td> <td>{3}</td>\n", action.Name, action.InputCount, action.ProcessedCount, action.ErrorCount));
                    builder.Append(Strings.tr1);
                }

                builder.Append(Strings.table);

                AddVariables(builder);

                return builder.ToString();
            }
        }

        public override void Save(string filePath)
        {
            XmlConverter.ClassObjectToXmlFile(this, filePath);
        }

        /// <summary>
        /// Loads specified file into a DataflowMonitoringInfo object.
        /// </summary>
        public static DataflowMonitoringInfo Load(string filePath)
        {
            return (DataflowMonitoringInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(DataflowMonitoringInfo));
        }

        private void AddVariables(StringBuilder builder)
        {
            // An empty OutputVariables array adds nothing, not even the heading.
            if (OutputVariables.Length == 0)
                return;

            builder.Append(Strings.nFlowVariables);
            builder.Append(string.Format("\n{0,-30} {1,11}", Strings.Variable, Strings.Value1));

            foreach (NameValue variable in OutputVariables)
            {
                // Name is left-aligned in 30 characters and value right-aligned in 11, so Rows
                // with value 42 gives Rows, 26 spaces, one space, nine spaces, then 42.
                builder.AppendFormat("\n{0,-30} {1, 11}", variable.Name, variable.Value);
            }
        }

        public override object Clone()
        {
            // Passes no index, so startTrace is -1 and the clone has no trace items.
            return new DataflowMonitoringInfo(this);
        }

        public override IJobMonitoringInfo Clone(int startTraceIndex)
        {
            return new DataflowMonitoringInfo(this, startTraceIndex);
        }
    }
}
