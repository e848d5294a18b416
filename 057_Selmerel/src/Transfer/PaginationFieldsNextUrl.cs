/*
 * Drives REST pagination where each response carries the URL of the next page. The overrides
 * supply the response path NextUrlReceivedParameterPath and store the value found there in
 * NextPageUrl, which GetNextPageUrl hands out for the following request. Paging ends when that URL
 * is null or empty. Validation requires the received path, caps the page count, and checks that
 * the path exists in the response layout.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	public class PaginationFieldsNextUrl : PaginationFieldsServerBase, IVerifyPaginationFields
	{
		public string NextUrlReceivedParameterPath { get; set; }
		private const int _MaxPageNumber = 10000;
		public string NextPageUrl { get; set; }

		public override Selmerel.Core.RestPaginationPattern RestPaginationPattern => Selmerel.Core.RestPaginationPattern.NextUrl;

		protected override string GetReceivedParameterPath()
		{
			return NextUrlReceivedParameterPath;
		}
		protected override void SetReceivedValue(string value)
		{
			NextPageUrl = value;
		}

		public PaginationFieldsNextUrl()
		{
		}

		/// <summary>
		/// The received path is copied only from a PaginationInfoNextUrl.
		/// </summary>
		public PaginationFieldsNextUrl(IPaginationInfo paginationInfo) : base(paginationInfo)
		{
			if (paginationInfo is PaginationInfoNextUrl paginationInfoNextUrl)
				NextUrlReceivedParameterPath = paginationInfoNextUrl.NextUrlReceivedParameterPath;
		}

		public override bool AreIterationsFinished()
		{
			// With ReadTillEnd, only an empty next URL ends paging. Otherwise the base limit can
			// also end it.
			if (ReadTillEnd)
				return string.IsNullOrEmpty(NextPageUrl);
			return base.AreIterationsFinished() || string.IsNullOrEmpty(NextPageUrl);
		}

		public override bool Validate(List<string> messages = null)
		{
			messages ??= new List<string>();

			if (TotalPagesToRequest > _MaxPageNumber)
				messages.Add(Localizable.Messages.NumofpageCannotBeGreaterThan10000.Text);
			if (string.IsNullOrWhiteSpace(NextUrlReceivedParameterPath))
				messages.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));

			return messages.Count <= 0;
		}

		/// <summary>
		/// The request parameters are not inspected, so only the settings themselves are validated.
		/// </summary>
		public override void VerifyParameters(RestParameterPropertiesList parameters, List<string> messages)
		{
			Validate(messages);
		}

		public override string GetNextPageUrl()
		{
			return NextPageUrl;
		}

		public List<string> VerifyFields(IMetaObject layout)
		{
			var messages = new List<string>();

			// A missing layout, or one with no referenced objects, gets the same message as a
			// received path that is absent from the layout.
			if (layout == null || layout.Referenced.Count == 0)
			{
				messages.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));
				return messages;
			}

			var paths = RestApiLayoutHelper.GetElementPaths(layout);
			if (!paths.Any(x => x == NextUrlReceivedParameterPath))
				messages.Add(string.Format(Localizable.Messages.NextUrlBodyParameterNameCannotBeEmptyP0.Text, System.Enum.GetName(typeof(Selmerel.Core.FieldLocation), FieldLocation)));

			return messages;
		}
	}
}
