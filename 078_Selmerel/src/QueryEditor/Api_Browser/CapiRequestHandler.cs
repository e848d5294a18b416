/*
 * Static wrappers that send API-builder requests to the current server and await the replies. One
 * lists endpoints for a provider, one builds an API from chosen categories, and one reads the
 * builder's current state for progress polling. Only the build reply is checked; it throws when it
 * carries error text or is empty.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using static Selmerel.Localization.Localizable;

namespace Selmerel.QueryEditor.Api_Browser;

internal class CapiRequestHandler
{
    public static async Task<CapiEndpointsResponse> GetCapiEndpointsUsingAI(string apiProvider)
    {
        // A fresh CancellationTokenSource is made per request; this method keeps no reference to
        // it.
        var request = new CapiRequest
        {
            ApiProvider = apiProvider,
            CancellationTokenSource = new CancellationTokenSource(),
        };

        var response = await JaldaLinContext.Client.Servers.CurrentAsync.GetCapiEndpointsUsingAI(request);

        return response;
    }
    
    public static async Task<CapiBuilderResponse> BuildCapiUsingAI(string apiProvider, List<string> categories)
    {
        var endpoints = new CapiEndpoints()
        {
            CapiRequest = new CapiRequest()
            {
                ApiProvider = apiProvider,
                CancellationTokenSource = new CancellationTokenSource(),
            },
            Categories = categories,
        };
        
        var response = await JaldaLinContext.Client.Servers.CurrentAsync.BuildCapiUsingAI(endpoints);
        
        HandleException(response);
        
        return response;
    }
    
    public static async Task<CapiBuilderState> CapiBuilderProgress()
    {
        var response = await JaldaLinContext.Client.Servers.CurrentAsync.CapiBuilderProgress();
        
        return response;
    }

    private static void HandleException(ICapiResponse response)
    {
        // Error text becomes a plain Exception carrying that text, and it is checked before
        // emptiness so the server's message wins.
        if (response.ErrorInfo != string.Empty)
        {
            throw new Exception(response.ErrorInfo);
        }
        
        // An empty reply with no error raises EmptyResponseException with a localized message.
        if(response.IsEmpty())
        {
            throw new EmptyResponseException(Messages.CouldNotGetResultFromAI.Text);
        }
    }
}
