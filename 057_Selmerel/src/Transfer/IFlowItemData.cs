/*
 * Contract for an action's item data: display name, comment, template type, blocking, shared and
 * deprecated flags, and inbound and outbound prefixes. XmlIgnore keeps XmlSerializer from writing
 * the converter and error info. It also renames items, reacts to designer modification, verifies
 * itself, creates interpreters with or without variables, hooks serialization, and appends a
 * descriptor to a StringBuilder.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	public interface IFlowItemData : IEntityNamed, ICloneable, IHasFilePaths, ISupportsLineage
	{
		string DisplayName { get; set; }

        FlowActionTemplateType TemplateType { get; }
		
		string Comment { get; set; }

		bool IsBlocking { get; }

		bool IsShared { get; set; }

		[XmlIgnore]
		IActionConverter Converter { get; set; }
        
		[XmlIgnore]
		ErrorInfo ErrorInfo { get; set; }
		
		void Rename(string oldName, string newName);

		void ActionModified(DesignerContext context);

		string InboundPrefix { get; }

		string OutboundPrefix { get; } 

		bool IsDeprecated { get; }

		void Verify(string name, FlowDocumentVerifier verifier); 
		
		NetInterpreter CreateInterpreter(IFlowContext context, bool includeVariables);

		NetInterpreter CreateInterpreter(IFlowContext context);

		void OnSerializing();

		void OnDeserialized();

		void AppendDescriptor(StringBuilder sb);
	}
}
