/*
 * Builds a MetaObject tree from XML text. Build parses the input with an XmlMetaObjectBuilder
 * rooted at TopMetaName, then wraps the result under Body and root parents. CleanAndBuild first
 * strips references and rebuilds the XML from its inferred schema, then runs Build on that cleaned
 * text with a new builder.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer
{
    public class XmlTextMetaBuilder : TextMetaBuilder
    {
        public XmlTextMetaBuilder(string xmlText, string topMetaName, bool useTopMetaObjectAsRoot = false) 
            : base(xmlText, topMetaName, useTopMetaObjectAsRoot)
        {
        }

        public MetaObject CleanAndBuild()
        {
            // Blank or whitespace-only input returns an empty MetaObject without any parsing.
            if (string.IsNullOrWhiteSpace(InputText))
            {
                return new MetaObject();
            }
            
            var textWithoutRef = XmlParserForSOAP.RemoveReferencesFromXML(InputText);
            var cleanedXml = new XmlSchemaBuilder().BuildFromXml(textWithoutRef, false);
            var cleanedXmlText = XmlConverter.GetXml(cleanedXml);
            try
            {
                var meta = new XmlTextMetaBuilder(cleanedXmlText, TopMetaName).Build();
                return meta;
            }
            catch (Exception)
            {
                return new MetaObject();
            }
        }

        public override MetaObject Build()
        {
            var polymorphicList = new XmlPolymorphicTypeList();

            var builder = new XmlMetaObjectBuilder(polymorphicList)
            {
                AddInnerXmlNode = false
            };

            var topMetaObjectXml = builder.BuildWithString(InputText, new(TopMetaName));

            return AdjustMeta(topMetaObjectXml.CreateMetaObject());
        }

        /// <summary>
        /// This method adds an artificial parent everytime so that the xml structure is same as Meta structure, which will help building
        /// links between meta and xml (MapDefinition)
        /// </summary>
        private MetaObject AdjustMeta(MetaObject metaObjectCreatedByXmlTextMetaBuilder)
        {
            var artificialParent = new MetaObject("Body");

            var innerObjectAsChild = new MetaObject("root");
            // The resulting shape is Body, then root, then the built object, one level below the
            // other.
            innerObjectAsChild.Referenced.Add(metaObjectCreatedByXmlTextMetaBuilder);
            artificialParent.Referenced.Add(innerObjectAsChild);
            
            return artificialParent;
        }
    }
}
