/*
 * Base for patterns whose next request value comes back from the server. After each response it
 * reads the value from the body at a path, or from a header, and hands it to the subclass as text.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public abstract class PaginationFieldsServerBase : PaginationFieldsBase
	{
		protected abstract string GetReceivedParameterPath();

		protected abstract void SetReceivedValue(string value);

		public override void UpdatePagingParametersForNextRequest(RecordObject obj, Selmerel.DataTransfer.REST.ResponseContent responseContent)
		{
			object obj2;
			string receivedParameterPath = GetReceivedParameterPath();
			switch (FieldLocation)
			{
			case Selmerel.Core.FieldLocation.Body:
			{
				ObjectPath objectPath = new ObjectPath(receivedParameterPath);
				objectPath.Validate(obj.Meta);
				obj2 = obj.GetValue(objectPath);
				break;
			}
			case Selmerel.Core.FieldLocation.Header:
				obj2 = responseContent.GetHeaderValue(receivedParameterPath);
				break;
			default:
				// Any other location yields an empty string, while a null value found in a body or
				// header is passed on as null.
				obj2 = string.Empty;
				break;
			}
			SetReceivedValue(obj2?.ToString());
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
