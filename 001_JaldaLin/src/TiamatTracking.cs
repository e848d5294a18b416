using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;


namespace JaldaLin;

public class TiamatTracking
{
	private const string TAG = "Tiamat/" + nameof(TiamatTracking);

	private readonly Dictionary<Tiamat.Events, int> _data;

	public TiamatTracking()
	{
		Logger.Info(TAG);
		_data = new Dictionary<Tiamat.Events, int>();
	}
	
	public async void Start()
	{
		Logger.Info(TAG);
		
		_data.Clear();
		
		var info = TiamatCommon.GetInfo();
		var data = new { info = info, Data = new Dictionary<Tiamat.Events, int>() };
		
		foreach (var e in Enum.GetValues(typeof(Tiamat.Events)).Cast<Tiamat.Events>())
		{
			data.Data.Add(e, 0);
		}
		
		await PostObject("start", data);
	}

	public void Track(Tiamat.Events e)
	{
		Logger.Info(TAG, $"e:{e}");
		
		if (_data.ContainsKey(e))
		{
			_data[e] += 1;
		}
		else
		{
			_data.Add(e, 1);
		}
	}

	public async void Send()
	{
		Logger.Info(TAG);
		
		var data = new { uid = SystemInfo.Current.InstallationId, events = _data };
		
		if (await PostObject("track", data))
		{
			_data.Clear();
		}
	}

	private async Task<bool> PostObject(string request, object obj)
	{
		var url = TiamatCommon.GetUrl(request);
		Logger.Info(TAG, $"url:{url}");

		if (url == null)
		{
			return false;
		}
		
		string content = SerializeObject(obj);

#if DEBUG
		Logger.Info(TAG, ">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
		Logger.Info(TAG, content);
		Logger.Info(TAG, "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
#endif
		
		try
		{
			var client = new HttpClient();
			var data = new StringContent(content, Encoding.UTF8, "application/json");

			var result = await client.PostAsync(url, data);
			Logger.Info(TAG, $"result:{result}");
			
			var success = result.IsSuccessStatusCode;

			await SelmerelNavigation.Current.DisplayAlert($"request:{request}, success:{success}");
			
			return success;
		}
		catch (Exception ex)
		{
			Logger.Info(TAG, $"error:{ex}");
			return false;
		}
	}

	private string SerializeObject(object obj) 
    {
        JsonSerializerSettings serializerSettings = new JsonSerializerSettings();
        serializerSettings.NullValueHandling = NullValueHandling.Ignore;
        serializerSettings.Formatting = Formatting.Indented;

        return JsonConvert.SerializeObject(obj, serializerSettings);
    }
}
