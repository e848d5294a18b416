/*
 * Extension helpers over .NET Remoting that disconnect a marshaled object or unmarshal an ObjRef,
 * and do nothing when given null.
 */
using System.Runtime.Remoting;

namespace Selmerel.Transfer.Server
{
    internal static class ObjRefExtensionMethods
    {
        public static void Disconnect(this MarshalByRefObjectCore obj)
        {
            if (obj != null)
            {
                RemotingServices.Disconnect(obj);
            }
        }

        public static void UnMarshal(this ObjRef objRef)
        {
            if (objRef != null)
            {
                RemotingServices.Unmarshal(objRef);
            }
        }
    }
}
