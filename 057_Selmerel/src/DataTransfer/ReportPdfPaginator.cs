/*
 * Checks and applies page selections such as "1,3-5" to PDF files with PdfSharp. VerifyPages
 * checks each comma-separated entry against the file's page count. GetPageFilterList turns a
 * selection into a sorted list of page numbers, and FilterPagesFromPDF copies those pages into a
 * new file.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System;
using System.Collections.Generic;
using Selmerel.Transfer;
using System.Linq;
using Selmerel.Localization;
using System.Collections;

namespace Selmerel.DataTransfer
{
    public static class ReportPdfPaginator   
    {
        public static bool VerifyPages(string filePath, string pagesfilter)
        {
            // An empty or blank filter means every page, and it is accepted without opening the
            // file.
            if (string.IsNullOrWhiteSpace(pagesfilter))
            {
                return true;
            }
            string[] search_pages = pagesfilter.Split(',');
            // The file is opened read-only just to learn its page count.
            int total_pages = PdfSharp.Pdf.IO.PdfReader.Open(filePath, PdfSharp.Pdf.IO.PdfDocumentOpenMode.ReadOnly).PageCount;

            foreach (string p in search_pages)
            {
                if (!VerifyPageEntry(p, total_pages))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool VerifyPageEntry(string entry, int totalPages)
        {

            // A single number must lie in 1..totalPages: with 5 pages "3" passes, while "0" and
            // "6" fall through to the range check and fail there.
            if (int.TryParse(entry, out int p) && p <= totalPages && p > 0)
            {

                return true;
            }

            // A range needs 0 < start <= end <= totalPages: with 5 pages "2-4" passes and "4-2" or
            // "3-9" fail; only the first two parts of the split are checked.
            string[] range = entry.Split('-');
            if (range.Length > 1 && int.TryParse(range[0], out int start) && int.TryParse(range[1], out int end) && end >= start && end <= totalPages && start > 0)
            {
                return true;
            }

            return false;
        }

        public static List<int> GetPageFilterList(string pageSelection)
        {
            ArrayList outfields = new ArrayList();
            var pageNumbers = new List<int>();
            DelimitedReader.BreakAtDelimiters(outfields, pageSelection, ",", '"', false);
            GetPageNumbers(outfields, pageNumbers);
            // Sorting puts pages in document order whatever the input order, and duplicates are
            // kept: "3,1-3" gives 1,2,3,3.
            pageNumbers.Sort();
            return pageNumbers;
        }

        public static void GetPageNumbers(ArrayList list, List<int> pageNumbers)
        {
            // An entry that is neither a number nor a valid range adds nothing and is not
            // reported.
            foreach (string s in list)
            {
                if (int.TryParse(s, out int n))
                {
                    pageNumbers.Add(n);
                    continue;
                }

                var subs = s.Split('-');
                GetPagesFromRange(pageNumbers, subs);

            }
        }

        public static void GetPagesFromRange(List<int> pageNumbers, string[] subs)
        {
            // "2-4" gives count = 4 - 2 + 1 = 3 and adds 2, 3, 4; a reversed range such as "4-2"
            // adds nothing.
            if (subs.Length > 1 && int.TryParse(subs[0], out int g) && int.TryParse(subs[1], out int endPage) && endPage >= g)
            {
                var count = endPage - g + 1;
                var numbers = Enumerable.Range(g, count);
                foreach (var n in numbers)
                {
                    pageNumbers.Add(n);
                }
            }
        }

        public static void FilterPagesFromPDF(string inputPdf, string pageSelection, string outputPdf)
        {
            PdfSharp.Pdf.PdfDocument document = new PdfSharp.Pdf.PdfDocument();

            // The source is opened in Import mode so its pages can be added to another PdfSharp
            // document.
            PdfSharp.Pdf.PdfDocument inputDocument = PdfSharp.Pdf.IO.PdfReader.Open(inputPdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);

            foreach (int page in GetPageFilterList(pageSelection))
            {

                // Pages is zero-based, so page number 1 maps to Pages[0].
                document.AddPage(inputDocument.Pages[page - 1]);
            }

            document.Save(outputPdf);

        }




    }
}
