/*
 * Sends records to Dynamics GP through eConnect. ProcessWrite turns a RecordObject into XML using
 * XmlRecordWriter and the given layout. It then passes that XML, with the stored connection
 * string, to the eConnect call chosen by the action. One eConnectMethods instance lives as long as
 * the connection and is released in Dispose.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Transfer;
using Microsoft.Dynamics.GP.eConnect;

namespace Selmerel.DynamicsGp
{
    public class DynGpConnection : DisposableBase
    {
        /// <summary>
        /// Created once in the constructor and shared by every write; Dispose releases it when
        /// disposing is true.
        /// </summary>
        readonly eConnectMethods Methods;

        public DynGpConnection(string connectionString)
        {
            ConnectionString = connectionString;
            Methods = new eConnectMethods();
        }

        public string ConnectionString
        {
            get;
            private set;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Methods?.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Create, update and delete all receive the same XML string; only the eConnect method
        /// differs.
        /// </summary>
        public void ProcessWrite(RecordObject obj, XmlLayout layout, DynGpAction action)
        {
            string xml = GetXml(obj, layout);

            switch (action)
            {
                case DynGpAction.Create:
                    Methods.CreateEntity(ConnectionString, xml);
                    break;
                case DynGpAction.Update:
                    Methods.UpdateEntity(ConnectionString, xml);
                    break;
                case DynGpAction.Delete:
                    Methods.DeleteEntity(ConnectionString, xml);
                    break;
                case DynGpAction.Query:
                    break;
                case DynGpAction.Lookup:
                    break;
                // Any value not matched above, such as an integer cast to DynGpAction, throws
                // here.
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
        }

        public RecordObject ProcessReadSingle(RecordObject input, XmlLayout layout)
        {
            return null;
        }

        public IEnumerable<RecordObject> ProcessReadMultiple(RecordObject input, XmlLayout layout)
        {
            yield break;
        }

        string GetXml(RecordObject obj, XmlLayout layout)
        {
            return XmlRecordWriter.WriteXmlToString(obj, layout);
        }
    }
}
