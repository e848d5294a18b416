/*
 * Provides the shared response-reading step for pagination patterns that take their next value
 * from the previous response. Each subclass supplies the path to read through
 * GetReceivedParameterPath and stores the result through SetReceivedValue, while this class
 * chooses where to read from based on FieldLocation.
 */
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Contains properties for pagination in a non Offset pattern which returns a value from the remote API which is used in the next request.
    /// </summary>
    public abstract class PaginationFieldsServerBase : PaginationFieldsBase
    {
        protected abstract string GetReceivedParameterPath();
        protected abstract void SetReceivedValue(string value);

        public override void UpdatePagingParametersForNextRequest(RecordObject obj, ResponseContent responseContent)
        {
            object value;
            var path = GetReceivedParameterPath();
            // Body reads the path from the response record after validating it against the
            // record's metadata; Header reads the named response header; any other location yields
            // an empty string.
            switch (FieldLocation)
            {
                case Selmerel.Core.FieldLocation.Body:
                    var objectPath = new ObjectPath(path);
                    objectPath.Validate(obj.Meta);
                    value = obj.GetValue(objectPath);
                    break;
                case Selmerel.Core.FieldLocation.Header:
                    value = responseContent.GetHeaderValue(path);
                    break;
                default:
                    value = string.Empty;
                    break;
            }

            // A missing value is passed on as null, which both the cursor and next-URL subclasses
            // treat as the end of paging.
            SetReceivedValue(value != null ? value.ToString() : null);
        }

        public PaginationFieldsServerBase()
        {
            
        }

        public PaginationFieldsServerBase(IPaginationInfo paginationInfo)
            : base(paginationInfo)
        {
        }
    }
}
