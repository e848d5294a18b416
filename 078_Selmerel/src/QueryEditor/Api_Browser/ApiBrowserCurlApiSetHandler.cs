/*
 * Turns the cURL commands of an AI builder response into custom REST API sets, one per base URL,
 * and hands them to subscribers of a static event. Blank commands are dropped, and each remaining
 * command is parsed into the set keyed by the current BaseUrl. A BaseUrlMismatchException switches
 * BaseUrl to the URL it carries and retries that command once. The dictionary, title set and
 * result list live on the instance, and the event is raised on the UI thread after empty security
 * schemes are filled in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Application = System.Windows.Application;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Selmerel.Core.RestApi;

namespace Selmerel.QueryEditor.Api_Browser;

internal class ApiBrowserCurlApiSetHandler
{
    /// <summary>
    /// Static, so subscribers receive the sets from every handler instance.
    /// </summary>
    public static event Action<List<RestApiSet>> AddApiSetsToProjectRequested; 
    
    private readonly CurlParser _curlParser = new();
    private readonly List<RestApiSet> _restApiSets = new();
    /// <summary>
    /// One set per base URL; a command whose base URL differs gets its own set.
    /// </summary>
    private readonly Dictionary<string, RestApiSet> _apiSetsWithBaseUrl = new();
    /// <summary>
    /// Titles handed out so far, so that no two sets share a title.
    /// </summary>
    private readonly HashSet<string> _usedTitles = new();
    
    /// <summary>
    /// Changed by HandleBaseUrlMismatch and never restored, so later commands are tried against the
    /// most recent base URL first.
    /// </summary>
    public string BaseUrl { get; set; } = string.Empty;
    /// <summary>
    /// Base for set titles; an empty provider yields the titles "", "(2)", "(3)".
    /// </summary>
    public string ApiProvider { get; set; } = string.Empty;

    public ApiBrowserCurlApiSetHandler(string baseUrl)
    {
        BaseUrl = baseUrl;
    }

    public List<RestApiSet> HandleRestApiSetCurl(CapiBuilderResponse response)
    {
        RemoveInvalidCommands(response);
        
        FillRestApiSet(response.CurlCommands);

        FillRestApiSets();
        
        AddApiSetsToProject();

        return _restApiSets;
    }

    private void RemoveInvalidCommands(CapiBuilderResponse response)
    {
        response.CurlCommands.RemoveAll(string.IsNullOrWhiteSpace);
    }

    private void FillRestApiSet(List<string> commands)
    {
        foreach (var command in commands)
        {
            TryAddToApiSet(command);
        }
    }

    private void FillRestApiSets()
    {
        // Appends rather than replaces, so each call adds every set currently in the dictionary to
        // the returned list.
        _restApiSets.AddRange(_apiSetsWithBaseUrl.Values);
    }

    private void TryAddToApiSet(string command)
    {
        // A mismatch is retried with the exception's base URL; any other failure drops the command
        // and the loop continues.
        try
        {
            AddRequest(command);
        }
        catch(BaseUrlMismatchException baseUrlMismatchException)
        {
            HandleBaseUrlMismatch(command, baseUrlMismatchException.BaseUrl);
        }
        catch(Exception)
        {
            
        }
    }

    private void HandleBaseUrlMismatch(string command, string baseUrl)
    {
        try
        {
            // A failure on the retry, including a second mismatch, also drops the command.
            AddNewRequest(command, baseUrl);
        }
        catch(Exception)
        {

        }
    }

    private void AddNewRequest(string command, string baseUrl)
    {
        BaseUrl = baseUrl;
        AddRequest(command);
    }

    private RestApiSet CreateNewRestApiSet(string baseUrl)
    {
        var uniqueTitle = GenerateUniqueTitle(ApiProvider);
        return new RestApiSet()
        {
            BaseUrl = baseUrl,
            Title = uniqueTitle,
            IsCustomApiSet = true,
            SecuritySchemes = new List<RestApiSecurity>(),
        };
    }

    private string GenerateUniqueTitle(string baseTitle)
    {
        // suffix starts at 1 and is raised before use, so the titles run Weather, Weather(2),
        // Weather(3).
        int suffix = 1;
        string uniqueTitle = baseTitle;

        while (_usedTitles.Contains(uniqueTitle))
        {
            suffix++;
            uniqueTitle = $"{baseTitle}({suffix})";
        }

        _usedTitles.Add(uniqueTitle);
        return uniqueTitle;
    }

    private void AddRequest(string command)
    {
        // Checked before the get-or-create step, which always leaves the key present.
        var isNewSet = !_apiSetsWithBaseUrl.ContainsKey(BaseUrl);
        TryGetOrCreateRestApiSet(out var restApiSet);

        try
        {
            ParseAndAddCommand(command, restApiSet);
        }
        catch (BaseUrlMismatchException)
        {
            // Removes a set created just for this command and frees its title, so a rejected
            // command leaves no empty set behind; an older set is kept.
            if (isNewSet)
            {
                _apiSetsWithBaseUrl.Remove(restApiSet.BaseUrl);
                _usedTitles.Remove(restApiSet.Title);
            }
            throw;
        }
    }

    private void TryGetOrCreateRestApiSet(out RestApiSet existingRestApiSet)
    {
        if (_apiSetsWithBaseUrl.TryGetValue(BaseUrl, out existingRestApiSet))
        {
            return;
        }

        existingRestApiSet = CreateNewRestApiSet(BaseUrl);
        _apiSetsWithBaseUrl.Add(BaseUrl, existingRestApiSet);
    }

    private void ParseAndAddCommand(string command, RestApiSet restApiSet)
    {
        // The parser is shared across commands, so its base URL is refreshed each time, since
        // BaseUrl may have changed.
        _curlParser.BaseUrl = BaseUrl;
        
        Add(command, restApiSet);
    }

    private void Add(string command, RestApiSet apiSet)
    {
        _curlParser.TryParse(command);
        apiSet.AddCurlRequest(_curlParser.CurlRequest);
    }

    private void AddApiSetsToProject()
    {
        // Runs synchronously on the UI thread because the verifier creates a WPF control, which
        // must be built on the dispatcher's thread.
        Application.Current.Dispatcher.Invoke(() =>
        {
            if (!_restApiSets.Any())
            {
                return;
            }
            
            AddSecuritySchemes();

            AddApiSetsToProjectRequested?.Invoke(_restApiSets);
        });

    }

    private void AddSecuritySchemes()
    {
        var verifier = new ApiBrowserCapiVerifier();
        verifier.AddSecuritySchemes(_restApiSets);
    }
}
