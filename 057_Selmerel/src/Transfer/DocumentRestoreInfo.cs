using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This class is used to keep track of changes applied to a subject document
    /// by another client that doesn't understand the document, and hence has no chance
    /// of leaving the document in an unchanged status.
    /// </summary>
    public class DocumentRestoreInfo
    {
        /// <summary>
        /// Detached clones, so later edits to the document do not change the snapshot.
        /// </summary>
        private IEnumerable<FlowDocumentItemAction> ParameterObjects { get; } = Array.Empty<FlowDocumentItemAction>();

        public ActionParameterList InterpolatedProperties { get; } = [];

        public DocumentRestoreInfo()
        {

        }

        public DocumentRestoreInfo(FlowDocument document)
        {
            ParameterObjects = document.Actions.Where(IsParameterObject)
                .Select(item => XmlConverter.CloneWithXmlSerialization(item, false)).ToArray();

            InterpolatedProperties = document.GetInterpolatedPropertyValues();
        }

        /// <summary>
        /// Count() re-enumerates the sequence each call; it is cheap here because the stored
        /// sequence is an array.
        /// </summary>
        public bool IsEmpty => ParameterObjects.Count() == 0 && InterpolatedProperties.Count == 0;

        private static bool IsParameterObject(FlowDocumentItemAction action)
        {
            return action.ItemData is DataflowItemDataParameter;
        }

        /// <summary>
        /// Removes the current parameter actions before adding the saved ones. Without this, names
        /// would be duplicated. Fresh clones are added, so the snapshot can be restored more than
        /// once.
        /// </summary>
        public void Restore(FlowDocument document)
        {
            document.Actions.Where(IsParameterObject).ToArray()
                .ForEach(item => { document.RemoveAction(item.Name); });

            document.Actions.AddRange
            (
                ParameterObjects.Select(item => XmlConverter.CloneWithXmlSerialization(item, false))
            );

            document.RestoreInterpolatedPropertyValues(InterpolatedProperties);
        }
    }
}
