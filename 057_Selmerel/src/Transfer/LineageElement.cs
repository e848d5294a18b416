/*
 * Models one named element inside a flow action, named "document||action||element" to match the
 * keys LineageElementList builds. It keeps the owning action's name, unique id and template type,
 * a shared-item path for shared actions, and a list of expressions.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class LineageElement : LineageItem
    {
        public List<string> Expressions { get; set; } = new List<string>();
        public LineageElement()
        {
        }

        public LineageElement(string documentPath, FlowDocumentItemAction action, string elementName)
        {
            ElementPath = elementName;
            Document = documentPath;
            Name = $"{documentPath}||{action.Name}||{ElementPath}";
            Action = action.Name;
            ActionId = action.UniqueId;
            TemplateType = action.TemplateType;
            // SharedActionPath stays null when the action is not a shared item.
            if (action.IsSharedItem)
                SharedActionPath = action.SharedItemPath.UncPath;
        }

        /// <summary>
        /// Groups elements by action. For example, element "Id" of action "Read" in document
        /// "Flows/Load" gives "Flows/Load||Read".
        /// </summary>
        public string PathUptoAction => Document + "||" + Action;

		public FlowActionTemplateType TemplateType { get; set; }

        public string ElementPath { get; set; }

        public string Action { get; set; }

        public string Document { get; set; }

        public DataType DataType { get; set; }

        public string Description { get; set; }

        public string SharedActionPath { get; set; }

        public Guid ActionId { get; set; }

        /// <summary>
        /// Expressions is assigned rather than copied, so the clone and the original share one list
        /// instance. The dependency lists start empty.
        /// </summary>
        public LineageElement CloneWithoutDependencies()
        {
            var clonedElement = new LineageElement
            {
                Name = Name,
                Document = Document,
                ElementPath = ElementPath,
                Action = Action,
                SharedActionPath = SharedActionPath,
                Expressions = Expressions,
                TemplateName = TemplateName,
                ActionId = ActionId,
                TemplateType = TemplateType,
                DataType = DataType,
                Description = Description,
            };

            return clonedElement;
        }
    }
}
