/*
 * Drives cursor-based REST pagination. The overrides supply the response path where the next
 * cursor is found and store the value read there in PreviousCursorValue. That cursor is then
 * written into the next request, either into the matching request parameter through
 * UpdatePageParameterValue or into the input body through SetParameterInputFieldValue when
 * UseParameterFromInputBody is set. Paging stops once no cursor is received. The Validate and
 * Verify methods collect localized messages for missing or misplaced settings.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class PaginationFieldsCursor : PaginationFieldsServerBase, IVerifyPaginationFields, IVerifyInputPaginationFields
	{
		public string CursorParameterName { get; set; }
		public string CursorRecievedParameterPath { get; set; }
		public string PreviousCursorValue { get; set; }
		/// <summary>
		/// Upper bound on TotalPagesToRequest accepted by Validate.
		/// </summary>
		private const int _MaxPageNumber = 10000;

		public bool UseParameterFromInputBody { get; set; }

		public override Selmerel.Core.RestPaginationPattern RestPaginationPattern => Selmerel.Core.RestPaginationPattern.Cursor;

		protected override string GetReceivedParameterPath()
		{
			return CursorRecievedParameterPath;
		}
		protected override void SetReceivedValue(string value)
		{
			PreviousCursorValue = value;
		}

		public PaginationFieldsCursor()
		{
		}

		/// <summary>
		/// Cursor settings are copied only from a PaginationInfoCursor, and any other info type
		/// leaves them null.
		/// </summary>
		public PaginationFieldsCursor(IPaginationInfo paginationInfo) : base(paginationInfo)
		{
			if (paginationInfo is PaginationInfoCursor paginationInfoCursor)
			{
				CursorParameterName = paginationInfoCursor.CursorParameterName;
				CursorRecievedParameterPath = paginationInfoCursor.CursorRecievedParameterPath;
			}
		}

		public override bool UpdatePageParameterValue(RecordObject record, string elementName)
		{
			// The base class gets the first chance to fill the element. Only an element named
			// CursorParameterName then receives the stored cursor.
			if (base.UpdatePageParameterValue(record, elementName))
				return true;

			//Patch to update cursor param value
			if (elementName == CursorParameterName)
			{
				var index = record.Meta.Elements.IndexOf(elementName);

				record.SetValue(index, PreviousCursorValue);

				return true;
			}

			return false;
		}


		public override bool AreIterationsFinished()
		{
			// With ReadTillEnd, only a missing cursor ends paging. Otherwise the base limit can
			// also end it.
			if (ReadTillEnd)
				return PreviousCursorValue == null;
			return base.AreIterationsFinished() || PreviousCursorValue == null;
		}

		public override bool Validate(List<string> messages = null)
		{
			messages ??= new List<string>();

			if (TotalPagesToRequest > _MaxPageNumber)
				messages.Add(Localizable.Messages.NumofpageCannotBeGreaterThan10000.Text);

			// When both settings are empty, one combined message is added and the method returns
			// false early.
			if (string.IsNullOrWhiteSpace(CursorRecievedParameterPath) && string.IsNullOrWhiteSpace(CursorParameterName))
			{
				messages.Add(string.Format(Localizable.Messages.CursorParameterandFieldRequired.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));
				return messages.Count <= 0;
			}

			if (string.IsNullOrWhiteSpace(CursorRecievedParameterPath))
				messages.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));
			if (string.IsNullOrWhiteSpace(CursorParameterName))
				messages.Add(Localizable.Messages.CursorParameterIsRequired.Text);
			return messages.Count <= 0;
		}

		public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
		{
			if (!Validate(messages))
				return;

			// In body mode the cursor is not a request parameter, so the query-parameter checks do
			// not apply.
			if (UseParameterFromInputBody)
				return;

			if (parameters.Any(p => p.Name == CursorParameterName))
			{
				// The cursor parameter must exist among the request parameters and must be a
				// query-string parameter.
				if (parameters.Any(p => p.Name == CursorParameterName && p.ParameterType != RestParameterLocationType.QueryString))
					messages.Add(Localizable.Messages.CursorParameterMustBeAQueryParameter.Text);
			}
			else
				messages.Add(string.Format(Localizable.Messages.PagintaionCursorParameterP0NotInParameters.Text, CursorParameterName));
		}

		public List<string> VerifyFields(IMetaObject layout)
		{
			var messages = new List<string>();

			// A missing layout, or one with no referenced objects, is reported with the same
			// message as a missing received path.
			if (layout == null || layout.Referenced.Count == 0)
			{
				messages.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));
				return messages;
			}

			var paths = RestApiLayoutHelper.GetElementPaths(layout);
			if (!paths.Any(x => x == CursorRecievedParameterPath))
				messages.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));

			return messages;
		}

		/// <summary>
		/// Checks only in body mode that CursorParameterName is an element path of the input
		/// layout. Otherwise it returns no messages.
		/// </summary>
		public IEnumerable<string> Verify(IMetaObject layout)
		{
			var messages = new List<string>();

			if (!UseParameterFromInputBody)
				return messages;

			if (layout == null || layout.Referenced.Count == 0)
			{
				messages.Add(string.Format(Localizable.Messages.CursorBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));
				return messages;
			}

			var paths = RestApiLayoutHelper.GetElementPaths(layout);
			if (!paths.Any(x => x == CursorParameterName))
				messages.Add(string.Format(Localizable.Messages.PagintaionCursorParameterP0NotInParameters.Text, CursorParameterName));

			return messages;
		}

		public override bool IsNextParamAddedToBody()
		{
			return UseParameterFromInputBody;
		}

		public override void SetParameterInputFieldValue(RecordObject obj)
		{
			var path = new ObjectPath(GetPath(obj));
			path.Validate(obj.Meta);
			obj.SetValue(path, PreviousCursorValue);
		}

		/// <summary>
		/// For a record whose meta is named Body or JSON_Body, the name is used as is. Otherwise it
		/// passes through RemoveFirstNode with '.' as the separator.
		/// </summary>
		private string GetPath(RecordObject obj)
		{
			var path = obj.Meta.Name;
			return path is "Body" or "JSON_Body" ? CursorParameterName : CursorParameterName.RemoveFirstNode('.');
		}
	}
}
