/*
 * Extension helpers that append one map to a dataflow document, from "sourceName.sourceField" to a
 * target path built by FieldPathBuilder, either plain or with a postfix segment.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    static class FlowDocumentExtensions
    {
        public static void AddFieldMapping(this DataflowDocument dataflow,
            string sourceName,
            string sourceField,
            FlowDocumentItemAction target,
            string targetField)
        {
            var endPath = FieldPathBuilder.BuildTargetPath(target.Name, targetField);

            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{sourceName}.{sourceField}",
                End = endPath
            });
        }

        /// <summary>
        /// Same as AddFieldMapping, except that the postfix is passed with the target name and
        /// field to BuildTargetPathWithPostfix. Neither method checks Maps for an existing entry
        /// before adding.
        /// </summary>
        public static void AddFieldMappingWithPostfix(this DataflowDocument dataflow,
            string sourceName,
            string sourceField,
            FlowDocumentItemAction target,
            string postfix,
            string targetField)
        {
            var endPath = FieldPathBuilder.BuildTargetPathWithPostfix(target.Name, postfix, targetField);
            
            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{sourceName}.{sourceField}",
                End = endPath
            });
        }
    }
}
