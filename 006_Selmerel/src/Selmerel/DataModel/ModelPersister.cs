using System.Data;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.DataModel
{
    /// <summary>
    /// Persister for a data model
    /// </summary>
    public class ModelPersister : ObjectPersister<DbDataModel>
    {
        /// <summary>
        /// Initializes a new instance of the ModelPersister class
        /// </summary>
        public ModelPersister()
            : base("DataModel", "DataModel")
        { }

        ///<summary>
        /// The name of XML data field in the CPO Properties
        ///</summary>
        public override string XmlDataFieldName
        {
            // Field name under which the serialized model XML is kept; CreateObject and
            // FillCPObjectElements read and write this same field.
            get { return "XmlData"; }
        }

        /// <summary>
        /// Creates the data model from the XML stored in the CPO
        /// </summary>
        /// <param name="cpo"> The CPO </param>
        /// <returns> The imported model </returns>
        protected override DbDataModel CreateObject(CPTopObject cpo)
        {
            // The XML field is cast to string, so a non-string value there throws
            // InvalidCastException before deserialization.
            return (DbDataModel)XmlConverter.XmlToClassObject(
                (string)cpo.GetValue(XmlDataFieldName), typeof(DbDataModel));
        }

        /// <summary>
        /// Fills the CPO with the data model XML and model type
        /// </summary>
        /// <param name="cpo"> The CPO </param>
        /// <param name="obj"> The data model </param>
        protected override void FillCPObjectElements(CPTopObject cpo, DbDataModel obj, IDbConnection connection)
        {
            try
            {
                // Serialization errors surface as CPException and are rethrown as persistence
                // exceptions so callers see a single failure type.
                cpo.SetValue(XmlDataFieldName, XmlConverter.ClassObjectToXml(obj, typeof(DbDataModel)));
                cpo.SetValue("ModelType", obj.ModelType);
            }
            catch (CPException exception)
            {
                throw new CPObjectPersistenceException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Fills the CPO back to the given model
        /// </summary>
        /// <param name="cpo"> The CPO </param>
        /// <param name="obj"> The model </param>
        protected override void FillObjectElements(CPTopObject cpo, DbDataModel obj, IDbConnection connection)
        {
            // Only ModelType is restored here; the rest of the model comes from the XML in
            // CreateObject.
            obj.ModelType = (string)cpo.GetValue("ModelType");
        }

        /// <summary>
        /// Performs post loading operations
        /// </summary>
        /// <param name="obj"> The model </param>
        protected override void PerformPostLoad(DbDataModel obj, IDbConnection connection)
        {
            obj.PerformPostLoad();
        }

        /// <summary>
        /// Gets the Model XML
        /// </summary>
        /// <param name="obj"> The model </param>
        /// <returns> XML string </returns>
        protected override string GetXml(DbDataModel obj)
        {
            return XmlConverter.ClassObjectToXml(obj, typeof(DbDataModel));
        }
    }
}
