/*
 * Holds a master prompt's catalog path, which XML serialization writes, and its resolved template,
 * which serialization skips.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public class MasterPromptContainer : IHasTemplateText
{
   public string CatalogPath { get; set; }

   public bool CanTemplateBeEmpty => true;

   [XmlIgnore]
   public AiTemplate Template { get; set; }
}
