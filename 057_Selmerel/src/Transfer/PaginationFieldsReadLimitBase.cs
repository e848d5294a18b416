/*
 * Adds end-of-data detection for count-based paging: IsEof is set from each response, and derived
 * classes consult it when ReadTillEnd is on.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class PaginationFieldsReadLimitBase : PaginationFieldsBase
	{
		protected bool IsEof;

		private ObjectPath Path;

		public string RepeatedPath { get; set; }

		public PaginationFieldsReadLimitBase()
		{
			IsEof = false;
		}

		public PaginationFieldsReadLimitBase(IPaginationInfo paginationInfo)
			: base(paginationInfo)
		{
			IsEof = false;
		}

		public override void UpdatePagingParametersForNextRequest(RecordObject obj, Selmerel.DataTransfer.REST.ResponseContent responseContent)
		{
			// An empty response ends paging. Otherwise a set RepeatedPath decides, by whether the
			// repeated item has any non-blank value.
			IsEof = responseContent.IsEmpty();
			if (!IsEof && !string.IsNullOrWhiteSpace(RepeatedPath))
			{
				CheckForEof(obj);
			}
		}

		private void CheckForEof(RecordObject obj)
		{
			try
			{
				// The path is built once from RepeatedPath and reused for later pages.
				if (Path == null)
				{
					Path = new ObjectPath(RepeatedPath);
				}
				Path.Validate(obj.Meta);
				IDataObject @object = Path.GetObject(obj, true);
				IsEof = @object == null || @object.AreAllValuesNullOrWhitespace();
			}
			catch (Exception innerException)
			{
				// The flag is set before throwing, so the run stops even if the exception is
				// caught.
				IsEof = true;
				throw new CPException(Localizable.Strings.CannotFindRepeatingItem, innerException);
			}
		}
	}
}
