using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// Represents an HTTP request query parameters
/// </summary>

public class QueryParameters : Dictionary<string, List<string>>
{
    /// <summary>
    /// FilterParams holds the base name of each bracketed key, once per pair, so duplicates are
    /// possible. For example, "status[eq]" adds "status".
    /// </summary>
    public List<string> FilterParams;
    private string QueryString;
    private string QueryStrWithoutCursor;

/// <summary>
/// Initializes the <see cref="QueryParameters"/> class
/// </summary>
/// <param name="paramsString"></param>
    public QueryParameters(string paramsString)
    {
        // Fields are set before parsing so they are valid even when parsing returns early on empty
        // input.
        QueryString = string.Empty;
        FilterParams = [];
        BuildDictionary(paramsString);
    }

/// <summary>
/// Gets a value indicating whether the <see cref="QueryParameters"/> object is empty or not.
/// </summary>
    public bool IsEmpty => Count == 0;

/// <summary>
/// Gets a value indicating whether the <see cref="QueryParameters"/> object contains the sort_by key or not.
/// </summary>
    public bool HasSortParameter => Keys.Any(ky => ky == "sort_by");

/// <summary>
/// Gets the corresponding value of sort_by key 
/// </summary>
    public string SortValue => FirstValue("sort_by");

/// <summary>
/// Gets a value indicating whether the <see cref="QueryParameters"/> object contains the Cursor key or not
/// </summary>
    public bool HasCursorParameter => HasNotNullCursor();

/// <summary>
/// Gets the corresponding value of Cursor key
/// </summary>
    public string CursorValue => FirstValue("Cursor");

/// <summary>
/// Gets a value indicating whether the <see cref="QueryParameters"/> object contains any key that ends with ]
/// </summary>
    public bool HasFilterParams => Keys.Any(ky => ky.EndsWith(']'));

    /// <summary>
    /// Any parse failure, including duplicate keys, is rethrown as a bad-request exception with the
    /// localized message.
    /// </summary>
    private void BuildDictionary(string paramsString)
    {
        try
        {
            if (string.IsNullOrEmpty(paramsString)) return;

            // Only the text after "?" is parsed. QueryString is kept only when Build succeeds.
            var queryString = paramsString.GetRightOf("?", true);
            if (string.IsNullOrEmpty(queryString)) return;

            Build(queryString);
            QueryString = queryString;
        }
        catch (Exception)
        {
            throw new SelmerelApiBadRequestException(Localizable.Strings.InvalidQueryParamString);
        }
    }

    private void Build(string queryString)
    {
        queryString.Split('&').ForEach(AddQueryParams);
    }

    private void AddQueryParams(string pairString)
    {
        // Each pair must contain exactly one "=". Both "a" and "a=b=c" are rejected.
        var pair = pairString.Split('=');
        if (pair.Length != 2) throw new Exception(Localizable.Strings.InvalidQueryParamString);

        Add(pair[0], pair[1]);
        AddFilter(pair[0]);
    }

/// <summary>
/// Adds an entry with the specified key and value into the dictionary after decoding the value
/// </summary>
/// <param name="key"></param>
/// <param name="value"></param>
    public new void Add(string key, string value)
    {
        // The value is decoded here but the key is not, so encoded keys are stored as sent.
        value = WebUtility.UrlDecode(value);
        // Only bracketed keys may repeat and collect several values. Repeating a plain key throws.
        if (ContainsKey(key)) Upsert(key, value);
        else Insert(key, value);
    }

    private void Insert(string key, string value)
    {
        var values = new List<string> { value };

        base.Add(key, values);
    }

    private void Upsert(string key, string value)
    {
        if (!key.EndsWith(']')) throw new Exception(Localizable.Strings.InvalidQueryParamString);
        var values = base[key];
        values.Add(value);
        base[key] = values;
    }

    private void AddFilter(string key)
    {
        if (!key.EndsWith(']'))
            return;

        var splitKey = key.Split('[');
        FilterParams.Add(splitKey[0]);
    }

/// <summary>
/// Returns the first value corresponding to the provided key
/// </summary>
/// <param name="key"></param>
/// <returns></returns>
    public string FirstValue(string key)
    {
        // The base indexer throws KeyNotFoundException for a missing key. Use GetValueSafe when
        // the key may be absent.
        var values = base[key];
        return values?.FirstOrDefault();
    }

/// <summary>
/// Attempts to find a key/value pair that contains any key in the current entry
/// </summary>
/// <param name="key"></param>
/// <param name="Pair"></param>
/// <returns></returns>
    public bool TryGetValue(string key, out IEnumerable<KeyValuePair<string, string>> Pair)
    {
        // This matches keys starting with "key[", so "status" finds "status[eq]" and "status[in]"
        // but not "status" itself.
        var filterKey = key + "[";
        var paramKeys = Keys?.Where(ky => ky.StartsWith(filterKey));
        // Where never returns null, so this branch does not run. An empty match falls through to
        // BuildPairs and returns false.
        if (paramKeys == null)
        {
            Pair = null;
            return false;
        }

        return BuildPairs(out Pair, paramKeys);
    }

    private bool BuildPairs(out IEnumerable<KeyValuePair<string, string>> Pair,
                            IEnumerable<string> paramKeys)
    {
        var pair = new List<KeyValuePair<string, string>>();

        foreach (var paramKey in paramKeys)
        {
            if (string.IsNullOrEmpty(paramKey))
            {
                Pair = null;
                return false;
            }

            // Each value of a repeated bracketed key becomes its own pair, all sharing that key.
            this[paramKey]?.ForEach(
                value => pair.Add(new KeyValuePair<string, string>(paramKey, value)));
        }

        Pair = pair;
        // Returns true only when at least one pair was produced.
        return Pair.Any();
    }

    /// <summary>
    /// The key match is case sensitive: "cursor" in lowercase is not treated as a cursor.
    /// </summary>
    private bool HasNotNullCursor() =>
        !string.IsNullOrWhiteSpace(Keys.FirstOrDefault(ky => ky == "Cursor"))
        &&
        !string.IsNullOrWhiteSpace(CursorValue);

/// <summary>
/// Builds the query string without cursor value
/// </summary>
/// <returns></returns>
    public string GetStringWithoutCursor() => string.IsNullOrWhiteSpace(QueryString)
                                                  ? string.Empty
                                                  : string.IsNullOrWhiteSpace(QueryStrWithoutCursor)
                                                      ? BuildQueryStr()
                                                      : QueryStrWithoutCursor;

    private string BuildQueryStr()
    {
        // Re-parses the raw string. The output is re-encoded by HttpUtility, so it may differ in
        // encoding and order from the input.
        var nameValue = HttpUtility.ParseQueryString(QueryString);
        if (nameValue.AllKeys.Contains("Cursor"))
            nameValue.Remove("Cursor");

        QueryStrWithoutCursor = nameValue.ToString();
        return QueryStrWithoutCursor;
    }

/// <summary>
/// Checks if the query parameters have a specific key or not.
/// </summary>
/// <param name="key"></param>
/// <returns></returns>
    public bool ContainsParam(string key) => Keys.Contains(key) || Keys.Any(ky => ky.StartsWith(key + "["));

/// <summary>
/// Returns the value corresponding to the specified key<br/>
/// Checks if the key exists or not, and returns <see cref="string.Empty"/> if it doesn't exist.
/// </summary>
/// <param name="name"></param>
/// <returns>The value corresponding to the key.</returns>
    public string GetValueSafe(string name)
    {
        // Returns an empty string for a missing key, but can still return null if the stored first
        // value is null.
        if (!Keys.Contains(name)) return string.Empty;
        return FirstValue(name);
    }

/// <summary>
/// Gets the cursor from the query parameters. The cursor is decrypted into a Guid format.
/// <br/><br/>If a valid cursor is not present, it returns the default Id
/// </summary>
/// <param name="defaultId"></param>
/// <returns></returns>
    public Guid GetCursor(Guid defaultId)
    {
        // A cursor that is missing, blank, fails decryption or is not a Guid all fall back to
        // defaultId rather than throwing.
        try
        {
            if (!HasCursorParameter) return defaultId;

            return ApiCursor.ExtractGuid(new EncryptedString { E = CursorValue }.Value);
        }
        catch (Exception)
        {
            return defaultId;
        }
    }
}
