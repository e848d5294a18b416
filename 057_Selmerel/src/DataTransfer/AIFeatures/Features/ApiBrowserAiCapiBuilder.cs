/*
 * Asks an AI model, through named prompts, to describe a provider's API in two phases.
 * RetrieveCapiEndpoints asks for the base URL and then for a list of categories. BuildCapi then
 * sends one prompt per category, at most six at a time, and collects the curl commands each reply
 * separates with "###". A failed prompt adds its message to an error log that is returned with
 * each response, and the prompt's result counts as empty.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class ApiBrowserAiCapiBuilder : OpenAiProcessor
{
	/// <summary>
	/// Static, so all instances share one value, and RetrieveCapiBuilderStateAsync reports the
	/// phase most recently set by any builder.
	/// </summary>
	private static CapiBuilderState _builderState;

	private readonly ApiInfo _apiInfo = new ApiInfo();

	private AiRequestOptions _aiRequestOptions = new AiRequestOptions();

	private CapiRequest _capiRequest = new CapiRequest();

	private readonly StringBuilder _errorInfo = new StringBuilder();

	protected override string PromptName => string.Empty;

	public ApiBrowserAiCapiBuilder(AiPromptManager manager, CapiRequest request)
		: base(manager, null, null, "OpenAi")
	{
		SetProperties(request);
		ClearErrorInfo();
	}

	public static async Task<CapiBuilderState> RetrieveCapiBuilderStateAsync()
	{
		CapiBuilderState result = await Task.FromResult(_builderState);
		return result;
	}

	/// <summary>
	/// With a null request the defaults stay: an empty CapiRequest and default request options,
	/// with no cancellation token from the caller.
	/// </summary>
	private void SetProperties(CapiRequest request)
	{
		if (request != null)
		{
			base.Sdk.Options.MaxTokens = 4096;
			base.Sdk.Options.Timeout = TimeSpan.FromSeconds(360.0);
			// Caching is off and the request's cancellation token is attached. A cancellation
			// raised during a prompt is caught in Fill like any other error.
			_aiRequestOptions = new AiRequestOptions
			{
				UseCache = false,
				Token = request.CancellationTokenSource.Token
			};
			_capiRequest = request;
		}
	}

	public async Task<CapiBuilderResponse> BuildCapi(List<string> categories)
	{
		UpdateState(CapiBuilderState.CurlCommands);
		await FillEndpoints(categories);
		return new CapiBuilderResponse
		{
			CurlCommands = _apiInfo.ApiCurlCommands.CloneObject(),
			ErrorInfo = GetErrorInfo()
		};
	}

	public async Task<CapiEndpointsResponse> RetrieveCapiEndpoints()
	{
		UpdateState(CapiBuilderState.Initialization);
		// The two prompts run one after the other, and the state moves from Initialization to
		// BaseUrl to ApiCategories.
		string baseUrl = await FillAndSetState("ApiBaseUrl", CapiBuilderState.BaseUrl, _capiRequest.ApiProvider);
		List<string> categories = DeserializeCategories((await FillAndSetState("ApiCategories", CapiBuilderState.ApiCategories, _capiRequest.ApiProvider)) ?? string.Empty);
		return new CapiEndpointsResponse
		{
			BaseUrl = baseUrl,
			ApiCategories = categories,
			ErrorInfo = GetErrorInfo()
		};
	}

	private void UpdateState(CapiBuilderState state)
	{
		_builderState = state;
	}

	private async Task<string> FillAndSetState(string promptName, CapiBuilderState state, params string[] parameters)
	{
		_builderState = state;
		return await Fill(promptName, parameters);
	}

	private void ClearErrorInfo()
	{
		_errorInfo.Clear();
	}

	private string GetErrorInfo()
	{
		return _errorInfo.ToString();
	}

	private List<string>? DeserializeCategories(string categories)
	{
		if (string.IsNullOrWhiteSpace(categories))
		{
			return new List<string>();
		}
		string text = JsonCleaner.CleanAndCorrectJson(categories);
		PromptResponse promptResponse;
		// A bare array reply such as ["Users","Orders"] cannot bind to PromptResponse and throws
		// JsonSerializationException. The catch wraps the uncleaned text as {"Categories":
		// ["Users","Orders"]} and parses it again.
		try
		{
			promptResponse = JsonConvert.DeserializeObject<PromptResponse>(text);
		}
		catch (JsonSerializationException)
		{
			string text2 = $"\"Categories\": {categories}";
			promptResponse = JsonConvert.DeserializeObject<PromptResponse>("{" + text2 + "}");
		}
		return promptResponse?.Categories;
	}

	private async Task FillEndpoints(List<string> categories)
	{
		if (!categories.Any())
		{
			return;
		}
		string promptName = "ApiEndpointsCurl";
		List<string> list = categories;
		// Creates one task per category. SemaphoreCategories lets six of them run their prompts at
		// once and queues the rest.
		List<Task> list2 = ((list != null) ? (from category in list
			select ProcessCategoryAsync(promptName, category)).ToList() : null);
		if (list2 != null)
		{
			await Task.WhenAll(list2);
		}
	}

	private async Task ProcessCategoryAsync(string promptName, string category)
	{
		await _apiInfo.SemaphoreCategories.WaitAsync();
		try
		{
			string text = await Fill(promptName, category, _capiRequest.ApiProvider);
			if (text != null)
			{
				FillCurlCommands(text);
			}
		}
		finally
		{
			// Releasing in finally keeps a failed category from holding one of the six slots.
			_apiInfo.SemaphoreCategories.Release();
		}
	}

	private void FillCurlCommands(string apiEndpoints)
	{
		// Empty pieces, such as those from a leading or doubled separator, are dropped.
		string[] array = apiEndpoints.Split("###", StringSplitOptions.RemoveEmptyEntries);
		// ApiCurlCommands is a plain List shared by concurrent category tasks, so adds to it
		// are made under a lock.
		lock (_apiInfo.ApiCurlCommands)
		{
			foreach (string item in array)
			{
				_apiInfo.ApiCurlCommands.Add(item);
			}
		}
	}

	private async Task<string> Fill(string promptName, params string[] parameters)
	{
		try
		{
			(string, string) valueTuple = base.PromptManager.Get(promptName, parameters);
			// When both parts are null, no model call is made and an empty string is returned.
			if (valueTuple.Item1 == null && valueTuple.Item2 == null)
			{
				return string.Empty;
			}
			return await GetResult(valueTuple, _aiRequestOptions);
		}
		catch (Exception ex)
		{
			// Turning errors into an empty result keeps one failing category from ending the
			// Task.WhenAll wait with an exception.
			_errorInfo.AppendLine(ex.Message);
			return string.Empty;
		}
	}
}
internal class ApiInfo
{
	public string BaseUrl { get; set; } = string.Empty;


	public string ApiCategories { get; set; } = string.Empty;


	public Dictionary<string, string> ApiEndpoints { get; set; } = new Dictionary<string, string>();


	public List<string> ApiCurlCommands { get; set; } = new List<string>();


	public SemaphoreSlim SemaphoreCategories { get; } = new SemaphoreSlim(6);


	public SemaphoreSlim SemaphoreEndpoints { get; } = new SemaphoreSlim(6);

}
