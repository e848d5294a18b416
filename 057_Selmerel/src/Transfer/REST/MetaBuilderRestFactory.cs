/*
 * Picks the schema builder for a REST body format. Xml gets XmlMetaBuilder, and every other format
 * gets a new JsonMetaBuilder.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    public static class MetaBuilderRestFactory
    {
        public static IMetaBuilderRest CreateInstance(RestFormatType layoutType)
        {
            IMetaBuilderRest instance;

            if (layoutType == RestFormatType.Xml)
            {
                instance = new XmlMetaBuilder();
            }
            else
            {
                instance = new JsonMetaBuilder();
            }

            return instance;
        }
    }
}
