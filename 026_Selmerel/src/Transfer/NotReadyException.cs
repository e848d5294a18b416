/*
 * A TransferException thrown by LineageManager when its graph is requested during a build.
 */
namespace Selmerel.Transfer
{
    public class NotReadyException : TransferException
    {
        public NotReadyException(string errorMessage) : base(errorMessage)
        {            
        }
    }
}
