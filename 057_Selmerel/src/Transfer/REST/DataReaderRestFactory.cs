/*
 * Picks a REST data reader by format. Xml gets the XML reader, and every other format falls to the
 * JSON reader, which alone receives the doNotOverrideDefaults flag.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    public static class DataReaderRestFactory
    {
        public static IDataReaderRest CreateInsatnce(RestFormatType type, bool doNotOverrideDefaults = false)
        {
            IDataReaderRest instance;

            if (type == RestFormatType.Xml)
            {
                instance = new XmlDataReaderForSoup();
            }
            else
            {
                instance = new JsonDataReader(doNotOverrideDefaults);
            }

            return instance;
        }
    }
}
