using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.DataContracts.Files;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Docnet.Core;
using Docnet.Core.Exceptions;
using Docnet.Core.Models;


namespace Selmerel.Transfer
{
	/// <summary>
	/// A readonly struct that encapsulates options used for filtering PDF.
	/// </summary>
	public readonly struct FilterPdfOptions
	{
		/// <summary>
		/// Creates FilterPdfOptions using the supplied values.
		/// </summary>
		public FilterPdfOptions(string pagesFilter, string ownerPassword, string userPassword)
		{
			PagesFilter = string.Empty;
			OwnerPassword = string.Empty;
			UserPassword = string.Empty;

			PagesFilter = pagesFilter;
			OwnerPassword = ownerPassword;
			UserPassword = userPassword;
		}

		/// <summary>
		/// Gets a string containing the pages filter.
		/// </summary>
		public string PagesFilter { get; }

		/// <summary>
		/// Gets a string containing password for owner.
		/// </summary>
		public string OwnerPassword { get; }

		/// <summary>
		/// Gets a string containing password for user.
		/// </summary>
		public string UserPassword { get; }
	}

	public class ReportPdfPaginator
	{
		/// <summary>
		/// Filters the PDF according to the page filter and password options provided.
		/// </summary>
		/// <param name="pdfOptions">Instance of PdfOptions containing the PDF filter properties.</param>
		/// <param name="inputPdf">The path of the input PDF that needs to be filtered.</param>
		/// <param name="outputFilePath">The path of the filtered PDF if the filter is successful; else, an empty string is returned.</param>
		/// <returns>The filtered PDF if successful; empty string otherwise.</returns>
		public string FilterPagesFromPDF(string inputPdf, FilterPdfOptions pdfOptions, string outputFilePath = "")
		{
			try
			{
				// On a password error (code 4) this returns an empty array and sets the error
				// state to Exception, which the check below turns into an empty result.
				var unlockedPdf = UnlockandOpenPDF(inputPdf, pdfOptions, DocLib.Instance);
				if (unlockedPdf?.Any() == true)
				{
					VerifyPages(pdfOptions, unlockedPdf);
				}

				// FilterErrorType.Invalid is not treated as fatal here: out-of-range pages are
				// dropped and the in-range ones are still written.
				if (FilterPageRangeErrorType == FilterErrorType.Error ||
				    FilterPageRangeErrorType == FilterErrorType.Exception)
				{
					return string.Empty;
				}

				var filteredPdfPath = string.IsNullOrWhiteSpace(outputFilePath)
					? TempFileManager.GetTempFileName("RM", ".pdf")
					: outputFilePath;

				// Docnet takes the page list as a comma-separated string, for example "1,2,5" for
				// pages 1, 2 and 5.
				var filteredPdf = DocLib.Instance.Split(unlockedPdf,
					string.Join(',', FilteredPages));
				File.WriteAllBytes(filteredPdfPath, filteredPdf);

				return filteredPdfPath;
			}
			catch (Exception ex)
			{
				var message =
					string.Format(Localizable.Messages.ErrorFilteringPdfSourceFileP0.Text, inputPdf);
				// Every failure, including a TransferException from the unlock step, is wrapped
				// again, so the localized prefix is followed by the inner message.
				throw new TransferException(message + ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns a list containing filtered pages.
		/// </summary>
		public List<int> FilteredPages { get; private set; } = new List<int>();

		/// <summary>
		/// Gets the localized error message describing any error during filtering.
		/// </summary>
		public string ErrorMessage { get; private set; } = string.Empty;

		/// <summary>
		/// Gets the error type consisting of any error or exception of filtering
		/// </summary>
		public FilterErrorType FilterPageRangeErrorType { get; private set; } = default!;

		/// <summary>
		/// Gets the total pages.
		/// </summary>
		public int TotalPages { get; private set; } = 0;

		private void VerifyPages(FilterPdfOptions pdfOptions, byte[] pdf)
		{
			try
			{
				TotalPages = GetPages(DocLib.Instance,pdf);
				ValidateFilterPageRange(pdfOptions);
			}
			catch (Exception ex)
			{
				// Any exception from counting pages or validating the range becomes state rather
				// than a throw, and the caller checks that state.
				FilterPageRangeErrorType = FilterErrorType.Exception;
				ErrorMessage = ex.Message;
			}
		}

		private void ValidateFilterPageRange(FilterPdfOptions pdfOptions)
		{
			string pagesFilter;

			if (string.IsNullOrWhiteSpace(pdfOptions.PagesFilter))
			{
				// An empty filter selects every page; for example, 12 pages gives "1-12".
				pagesFilter = $"1-{TotalPages}";
			}
			else if (int.TryParse(pdfOptions.PagesFilter, out var intPage))
			{
				// A single number below 1 becomes page 1, and one above TotalPages falls back to
				// every page, so a bare number always yields a valid selection.
				if (intPage < 1)
				{
					intPage = 1;
				}

				if (intPage > TotalPages)
				{
					pagesFilter = $"1-{TotalPages}";
				}
				else
				{
					pagesFilter = intPage.ToString();
				}
			}
			else
			{
				pagesFilter = pdfOptions.PagesFilter;
			}

			// Matches any filter pattern containing multiple sequences of numbers separated by hyphens and commas
			// followed by a number. The pattern has capture groups containing the numbers.
			// Detects the following patterns:
			//-  (\d+ - \d+) | (\d + ) | (\d+ , +\d+](\s*,\s* --same as above)*
			if (!Regex.IsMatch(pagesFilter,
				    @"^\s*(\d*\s*-\s*\d*|\d+|\d+\s*,+\s*\d+)(\s*,\s*(\d*\s*-\s*\d*|\d+|\d+\s*,+\s*\d+))*\s*$"))
			{
				FilterPageRangeErrorType = FilterErrorType.Error;
				ErrorMessage = Localizable.Messages.InvalidPageRange.Text;
				return;
			}

			// The list is distinct and sorted, so GetErrorType only needs to look at its first and
			// last entries.
			var pageFilterList = GetPageFilterList(pagesFilter, TotalPages);
			(FilterPageRangeErrorType, ErrorMessage) = GetErrorType(pageFilterList);

			// Remove any nonexistent pages:
			FilteredPages = pageFilterList.Where(item => item > 0 && item <= TotalPages).ToList();
		}

		private int GetPages(IDocLib instance, byte[] unlockedPdf)
		{
			using var docReader = instance.GetDocReader(unlockedPdf, new PageDimensions(1.0));
			return docReader.GetPageCount();
		}

		private byte[] UnlockandOpenPDF(string filePath, FilterPdfOptions options, DocLib instance)
		{
			try
			{
				// Only the owner password is passed to Unlock; UserPassword is not used by this
				// class.
				return instance.Unlock(filePath, options.OwnerPassword);
			}
			catch (DocnetLoadDocumentException e)
			{
				//incorrect password or not a protected PDF
				if (e.ErrorCode != 4)
					throw new TransferException(GetErrorMessage(e.ErrorCode));
			}

			FilterPageRangeErrorType = FilterErrorType.Exception;
			ErrorMessage = GetErrorMessage(4);
			return Array.Empty<byte>();

		}

		private string GetErrorMessage(uint errorCode)
		{
			return errorCode switch
			{
				2 => Localizable.Messages.FileNotFoundOrUnavailable.Text,
				3 => Localizable.Messages.CannotOpenPdf_FileMayBeCorrupted.Text,
				4 => Localizable.Messages.PdfIsPasswordProtected_PleaseEnterCorrectPassword.Text,
				5 => Localizable.Messages.UnsupportedSecurityScheme.Text,
				6 => Localizable.Messages.PageNotFoundOrContentError.Text,
				_ => Localizable.Messages.PdfNotSupported.Text
			};
		}

		private (FilterErrorType errorType, string errorMessage) GetErrorType(List<int> pages)
		{
			FilterErrorType filterErrorType = FilterErrorType.None;
			string errorMessage = string.Empty;
			if (pages.Count > 0)
			{
				// Both bounds are checked because a reversed range such as "5-2" adds only 5, and
				// a leading "0" adds page 0.
				if (pages[0] <= 0 || pages[^1] > TotalPages)
				{
					filterErrorType = FilterErrorType.Invalid;
					errorMessage = pages[^1] > TotalPages
						? string.Format(Localizable.Messages.OutOfBoundsPageReference_LimitIsP0.Text, TotalPages)
						: Localizable.Messages.InvalidPageRange.Text;
				}
			}

			// Overrides Invalid with Error when no page at all falls in 1..TotalPages, which makes
			// FilterPagesFromPDF return an empty result.
			if (!pages.Any(item => item > 0 && item <= TotalPages))
			{
				filterErrorType = FilterErrorType.Error;
				if (string.IsNullOrEmpty(errorMessage))
				{
					errorMessage = Localizable.Messages.InvalidPageRange.Text;
				}
			}

			return (filterErrorType, errorMessage);
		}

		private List<int> GetPageFilterList(string pageSelection, int totalPages)
		{
			ArrayList list = new ArrayList();
			List<int> pageNumbers = new List<int>();

			// Splits on commas with '"' as the quote character, so "1-3,7" gives the items "1-3"
			// and "7".
			DelimitedReader.BreakAtDelimiters(list, pageSelection, ",", '\"');

			GetPageNumbers(list, pageNumbers,totalPages);

			pageNumbers = pageNumbers.Distinct().ToList();
			pageNumbers.Sort();
			return pageNumbers;
		}

		private void GetPageNumbers(ArrayList list,List<int> pageNumbers,int totalPages)
		{
			foreach(string subItem in list)
			{
				// The Contains check matters because int.TryParse accepts "-3" as a number;
				// without it, "-3" would become page -3 instead of the range 1-3.
				if(int.TryParse(subItem,out var page) && !subItem.Contains('-'))
				{
					pageNumbers.Add(page);
					continue;
				}

				var subs = subItem.Split('-');

				if (subs.Length == 2)
				{
					GetPagesFromRange(pageNumbers, subs, totalPages);
				}
			}
		}

		private void GetPagesFromRange(List<int> pageNumbers, string[] subs, int totalPages)
		{
			var first = subs[0];
			var last = subs[1];
			// An open start or end is filled from 1 or from totalPages, so "-4" means 1-4 and "9-"
			// means 9 to the last page.
			if (string.IsNullOrEmpty(first))
			{
				subs[0] = "1";
			}
			if (string.IsNullOrEmpty(last))
			{
				subs[1] = totalPages.ToString();
			}

			if (subs.Length > 1 &&
			    int.TryParse(subs[0], out var start) && int.TryParse(subs[1], out var end) && end > 0)
			{
				// For example, "3-6" gives count 4 and adds the pages 3, 4, 5 and 6.
				var count = end - start + 1;
				if (count > 0)
				{
					foreach(int page in Enumerable.Range(start,count))
					{
						pageNumbers.Add(page);
					}
				}
				else
				{
					// Pages not added so they might get filtered:
					pageNumbers.Add(start);
				}
			}
		}

		public string GetLocalCopyPath(string fileToProcess, out bool deleteFileToProcess, IFileContext? context = null)
		{
            context ??= new FlowDocumentContext(new DataflowDocument(), Localizable.Strings.FlowDocument591);

            string value;
			if (FilePath.FileExists(fileToProcess, context) && !CloudPath.IsCloudPath(fileToProcess))
			{
				value = Common.GetLocalCopy(fileToProcess);
			}
			else if (SpecialFilePathHandler.IsSpecialPath(fileToProcess))
			{
				value = SpecialFilePathHandler.GetLocalCopy(fileToProcess, context);
			}
			else
			{
				if (context is IFlowRuntimeContext flowContext
					&& flowContext.Host.PubFileActionPath.IsPubUploadPath(fileToProcess))
				{
					value = flowContext.Host.PubFileActionPath.ConvertPubToLocal(fileToProcess, context);
				}
				else
				{
					value = null;
				}
			}

			// True only when a local copy was made, so the caller deletes that copy and never the
			// original file.
			deleteFileToProcess = value != null;

			fileToProcess = value ?? fileToProcess;

			return fileToProcess;
		}
	}
}
