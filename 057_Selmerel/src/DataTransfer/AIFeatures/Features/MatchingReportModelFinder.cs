/*
 * Keeps the candidate UdDocument types privately and exposes the template ReportLayout given to
 * its constructor.
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.Features
{
	public class MatchingReportModelFinder
	{
		private readonly UdDocument[] _candidateTypes;

		public MatchingReportModelFinder(UdDocument[] candidateTypes, ReportLayout templateLayout)
		{
			_candidateTypes = candidateTypes;
			TemplateLayout = templateLayout;
		}

		public ReportLayout TemplateLayout { get; }
	}
}
