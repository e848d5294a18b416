using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Persistence;
using System.IO;
using System.Xml;

namespace Selmerel.Transfer
{
    /// <summary>
    /// This is the base class for other data transfer persisters. This class is responsible
    /// for calling the intended methods of <see cref="ObjectPersister{T}"/>, and handling exceptions.
    /// </summary>
    public class BasePersister<T> where T : class, IPersistable
    {
        /// <summary>
        /// Each derived persister sets this in its constructor; the base class never assigns it.
        /// </summary>
        internal ObjectPersister<T> _Persister;


        /// <summary>
        /// Returns a persister that allows the user to save or load objects without fully loading them.
        /// </summary>
        public IObjectPersister Persister => _Persister;

        /// <summary>
        /// Returns a deep copy of the <paramref name="obj"/>.
        /// </summary>
        /// <param name="obj">Object to clone.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        /// <returns>The cloned object.</returns>
        public T CloneObject(T obj)
        {
            try
            {
                return _Persister.CloneObject(obj);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Deserializes an XML string into an object of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="xml">Xml string containing the information about the object.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        /// <returns>Created object.</returns>
        public T LoadXml(string xml)
        {
            try
            {
                return _Persister.LoadXml(xml);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Deserializes an XML string into an object of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="reader">Reader, reading the XML file.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        /// <returns>Created object.</returns>
        public T LoadXml(TextReader reader)
        {
            try
            {
                return _Persister.LoadXml(reader, null);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Parses the file and creates an object of type <typeparamref name="T"/> from the data it contains.
        /// </summary>
        /// <param name="filePath">File path from which <typeparamref name="T"/> object should be built.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        /// <returns>Created object.</returns>
        public T LoadXmlFromFile(string filePath)
        {
            try
            {
                var obj = _Persister.LoadXmlFromFile(filePath);
                // The loaded object's Name is set to the file path, replacing whatever name was
                // stored in the file.
                obj.Name = filePath;
                return obj;
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Saves an XML representation of the specified object to a file.
        /// </summary>
        /// <param name="obj">Object to persist to a file.</param>
        /// <param name="filePath">File path to which to save an object.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        public void SaveXmlToFile(T obj, string filePath)
        {
            try
            {
                // Name is set before saving, so the file path is what gets written. Because it is
                // set on the caller's object, Name stays changed even if the save fails.
                obj.Name = filePath;
                _Persister.SaveXmlToFile(obj, filePath);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }

        /// <summary>
        /// Returns an XML string representation of the specified object.
        /// </summary>
        /// <param name="obj">Object to serialize to an XML string.</param>
        /// <exception cref="TransferException">Thrown when there's an error completing the operation.</exception>
        /// <returns>Serialized object represented as an XML string.</returns>
        public string GetXmlData(T obj)
        {
            try
            {
                return _Persister.GetXmlData(obj);
            }
            catch (CPException e)
            {
                throw new TransferException(e.Message, e);
            }
        }
    }


    /// <summary>
    /// This class is responsible for persisting Data module <see cref="TransferSetting"/> object, i.e. saving and loading of
    /// <see cref="TransferSetting"/> to the underlying database.
    /// </summary>
    public class TransferPersister : BasePersister<TransferSetting>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferPersister"/> class. 
        /// </summary>
        public TransferPersister()
        {
            // Every operation in BasePersister goes through this instance.
            _Persister = new DMSettingPersisterImpl();
        }
    }


    /// <summary>
    /// This class is responsible for persisting Data module <see cref="TransferBatch"/> object, i.e. saving and loading of
    /// <see cref="TransferBatch"/> to the underlying database.
    /// </summary>
    public class TransferBatchPersister : BasePersister<TransferBatch>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferBatchPersister"/> class. 
        /// </summary>
        public TransferBatchPersister()
        {
            _Persister = new TransferBatchPersisterImpl();
        }
    }


    /// <summary>
    /// This class is responsible for persisting Data module <see cref="TransferBatchTableCopy"/> object, i.e. saving and loading of
    /// <see cref="TransferBatchTableCopy"/> to the underlying database.
    /// </summary>
    public class TransferDbBatchPersister : BasePersister<TransferBatchTableCopy>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransferDbBatchPersister"/> class. 
        /// </summary>
        public TransferDbBatchPersister()
        {
            _Persister = new TransferDbBatchPersisterImpl();
        }
    }
}
