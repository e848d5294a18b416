using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using System.Data;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The TransferBatchPersisterImpl class is an implementation of <see cref="ObjectPersister{TransferBatch}"/>, that is
    /// responsible for persisting <see cref="TransferBatch"/> object, i.e. saving and loading of
    /// <see cref="TransferBatch"/> to the underlying database.
    /// </summary>
    internal class TransferBatchPersisterImpl : ObjectPersister<TransferBatch>
    {
        public TransferBatchPersisterImpl()
            : base("Transfer Batch", TransferBatch.TableName)
        {

        }

        public override string XmlDataFieldName => "XmlData";

        /// <summary>
        /// Creates a <see cref="TransferBatch"/> object from the fields of given CPTopObject
        /// </summary>
        protected override TransferBatch CreateObject(CPTopObject cpo)
        {
            var xml = (string)cpo.GetValue(XmlDataFieldName);
            // The XML field is deserialized as it is, with no empty check here, unlike the
            // transfer setting persister.
            var obj = (TransferBatch)XmlConverter.XmlToClassObject(xml, typeof(TransferBatch));
            return obj;
        }

        protected override void PerformPostLoad(TransferBatch obj, IDbConnection connection)
        {
            // The base post-load step runs before the license check.
            base.PerformPostLoad(obj, connection);
            obj.CheckLicense();
        }

        /// <summary>
        /// Retrieves the field values from the TransferBatch object and sets the CPTopObject's properties.
        /// </summary>
        protected override void FillCPObjectElements(CPTopObject cpo, TransferBatch obj, IDbConnection connection)
        {
            try
            {
                // CPException is rethrown as CPObjectPersistenceException with the same message,
                // and the original is kept as the inner exception.
                cpo.SetValue(XmlDataFieldName, XmlConverter.ClassObjectToXml(obj, typeof(TransferBatch)));
            }
            catch (CPException e)
            {
                throw new CPObjectPersistenceException(e.Message, e);
            }
        }

        protected override string GetXml(TransferBatch obj)
        {
            return XmlConverter.ClassObjectToXml(obj, typeof(TransferBatch));
        }
    }
}
