/*
 * Prompt definition read from XML: Name is serialized as an attribute, the other public properties
 * as elements, and Parameters holds named parameters.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiPrompt : INamed
    {
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        public string Text
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public string PromptType
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as an empty collection, so a prompt created in code has a non-null Parameters
        /// list until something assigns null.
        /// </summary>
        public AiPromptParametrCollection Parameters
        {
            get;
            set;
        } = new();
    }
}
