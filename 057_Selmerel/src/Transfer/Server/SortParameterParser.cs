/*
 * Parses a sort string such as "Name-asc, Age-desc" into SortKeys by walking the trimmed input
 * with one index, and all parsing runs in the constructor. Each entry is a field name, a hyphen,
 * then asc or desc up to the next comma, and spaces after a comma are skipped. Any break in that
 * shape raises SelmerelApiBadRequestException with a localized message and the documentation link.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Provides parser for input string in fieldname-order format, with entries separated by commas.
/// </summary>
public class SortParameterParser
{
    #region Members

    private const string DocumentationUrl = "https://docs.vendor.example/data-services/enable-filter-and-sort-functionalities.html";

    private readonly string _Input;
    /// <summary>
    /// Position of the next unread character; every helper reads and advances it.
    /// </summary>
    private int _Index;
    public SortKeyList SortKeys;

    #endregion

    #region Private methods

    /// <summary>
    /// Initializes a new instance of the <see cref="SortParameterParser"/> class.
    /// </summary>
    /// <param name="input">The input.</param>
    /// <exception cref="SelmerelApiBadRequestException">Input is empty.</exception>
    public SortParameterParser(string input)
    {
        if (string.IsNullOrWhiteSpace(input))
            throw new SelmerelApiBadRequestException(Localizable.Strings.InputCannotBeEmpty, DocumentationUrl);

        SortKeys = new SortKeyList();
        // Trimming keeps leading and trailing spaces out of the first field name and the last sort
        // order.
        _Input = input.Trim();
        _Index = 0;

        ParseFull();
    }

    private void ParseFull()
    {
        if (IsEndOfInput())
            throw new SelmerelApiBadRequestException(Localizable.Strings.ExpectedPlusOrMinus, DocumentationUrl);

        while (_Index < _Input.Length)
        {
            var currentKey = new SortKey
            {
                FieldName = ParseFieldName()
            };

            CheckHyphen();

            // Steps over the hyphen that CheckHyphen just confirmed.
            _Index++;

            currentKey.SortOrder = ParseSortOrder();

            SortKeys.Add(currentKey);
            // Reaching the end right after a sort order is the normal exit.
            if (IsEndOfInput()) return;

            if (!IsComma()) throw new SelmerelApiBadRequestException(Localizable.Strings.ExpectedPlusOrMinus, DocumentationUrl);

            // If the comma was the last character, the loop ends here with no further key.
            _Index++;
            IgnoreSpaces();
        }
    }

    private bool IsEndOfInput() { return _Index >= _Input.Length; }

    private void CheckHyphen()
    {
        if (_Index < _Input.Length && _Input[_Index] == '-') return;

        throw new SelmerelApiBadRequestException(Localizable.Strings.ExpectedHyphen, DocumentationUrl);
    }

    private SortOrder ParseSortOrder()
    {
        var value = new StringBuilder();

        // Reads everything up to the comma, spaces included, so "asc ,x-desc" yields "asc ", which
        // TryParseSortOrder rejects.
        while (_Index < _Input.Length && _Input[_Index] != ',')
        {
            value.Append(_Input[_Index]);
            _Index++;
        }

        var sortOrder = value.ToString();

        if (string.IsNullOrWhiteSpace(sortOrder))
            throw new SelmerelApiBadRequestException(Localizable.Strings.SortOrderMustBeProvidedAfterTheFieldName, DocumentationUrl);

        return TryParseSortOrder(value.ToString());
    }

    private bool IsComma()
    {
        if (_Index < _Input.Length) return _Input[_Index] == ',';

        throw new SelmerelApiBadRequestException(Localizable.Strings.ExpectedComma, DocumentationUrl);
    }

    private string ParseFieldName()
    {
        var value = new StringBuilder();

        while (_Index < _Input.Length)
        {
            // The first hyphen ends the name, so "first-name-asc" gives field "first" and sort
            // order "name-asc", which is rejected.
            if (_Input[_Index] == '-')
            {
                var fieldName = value.ToString();

                if (string.IsNullOrWhiteSpace(fieldName))
                    throw new SelmerelApiBadRequestException(Localizable.Strings.FieldNameMustNotBeEmpty, DocumentationUrl);

                return value.ToString();
            }

            if (_Input[_Index] == ',')
                throw new SelmerelApiBadRequestException(Localizable.Strings.UnexpectedCommandAfterTheFieldName, DocumentationUrl);

            value.Append(_Input[_Index]);
            _Index++;
        }

        // Input with no hyphen after the name, e.g. "Name", ends up here.
        throw new SelmerelApiBadRequestException(Localizable.Strings.ExpectedHyphen, DocumentationUrl);
    }

    private void IgnoreSpaces()
    {
        // Skips only space characters, not tabs or other whitespace.
        while (_Input.Length > _Index && _Input[_Index] == ' ')
        {
            _Index++;
        }
    }

    private static SortOrder TryParseSortOrder(string direction)
    {
        // Matching is exact and case-sensitive, so "ASC" or "Desc" is rejected.
        return direction switch
        {
            "desc" => SortOrder.Descending,
            "asc" => SortOrder.Ascending,
            _ => throw new SelmerelApiBadRequestException(Localizable.Strings.SortOrderIsNotInCorrectFormat, DocumentationUrl)
        };
    }

    #endregion
}
