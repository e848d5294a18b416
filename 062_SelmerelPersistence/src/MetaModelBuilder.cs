/*
 * Builds a blank CPMetaModel by deserializing an XML data model embedded as a resource in this
 * assembly. Any failure, including a missing resource, becomes a CPException with the localized
 * message.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using Selmerel.Core;


namespace Selmerel.Persistence
{
    public class MetaModelBuilder
    {
        public CPMetaModel BuildModel()
        {
            try
            {
                Stream strm = Assembly.GetExecutingAssembly().GetManifestResourceStream("Selmerel.Persistence.Blank_Data_Model.DataModel.xml");
                XmlSerializer ser = new XmlSerializer(typeof(CPMetaModel));
                return (CPMetaModel)ser.Deserialize(strm);
            }
            catch (Exception ex)
            {
                throw new CPException(string.Format(Localization.Localizable.Messages.ErrorCreatingMetaModel_P0.Text, ex.Message), ex);
            }
        }
    }
}
