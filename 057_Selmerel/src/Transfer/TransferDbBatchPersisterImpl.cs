using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using System.Data;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The TransferDbBatchPersisterImpl class is an implementation of <see cref="ObjectPersister{TransferBatchTableCopy}"/>, that is
    /// responsible for persisting <see cref="TransferBatchTableCopy"/> object, i.e. saving and loading of
    /// <see cref="TransferBatchTableCopy"/> to the underlying database. 
    /// </summary>
    internal class TransferDbBatchPersisterImpl : ObjectPersister<TransferBatchTableCopy>
    {
        public TransferDbBatchPersisterImpl()
            : base("Transfer Dtabase Batch", "TransferDatabaseBatch")
        {

        }

        public override string XmlDataFieldName => "XmlData";
        /// <summary>
        /// Creates a <see cref="TransferBatchTableCopy"/> object from the fields of given CPTopObject
        /// </summary>
        protected override TransferBatchTableCopy CreateObject(CPTopObject cpo)
        {
            var xml = (string)cpo.GetValue(XmlDataFieldName);

            // The XML field is deserialized as it is, with no empty check here.
            var obj = (TransferBatchTableCopy)XmlConverter.XmlToClassObject(xml, typeof(TransferBatchTableCopy));
            return obj;
        }

        /// <summary>
        /// Retrieves the field values from the TransferBatchTableCopy object and sets the CPTopObject's properties.
        /// </summary>
        protected override void FillCPObjectElements(CPTopObject cpo, TransferBatchTableCopy obj, IDbConnection connection)
        {
            try
            {
                cpo.SetValue(XmlDataFieldName, XmlConverter.ClassObjectToXml(obj, typeof(TransferBatchTableCopy)));
            }
            catch (CPException e)
            {
                throw new CPObjectPersistenceException(e.Message, e);
            }
        }

        protected override void PerformPostLoad(TransferBatchTableCopy obj, IDbConnection connection)
        {
            // The base post-load step runs before the license check.
            base.PerformPostLoad(obj, connection);
            obj.CheckLicense();
        }

        protected override string GetXml(TransferBatchTableCopy obj)
        {
            // This gives the same XML that FillCPObjectElements writes to the XmlData field.
            return XmlConverter.ClassObjectToXml(obj, typeof(TransferBatchTableCopy));
        }
    }
}
