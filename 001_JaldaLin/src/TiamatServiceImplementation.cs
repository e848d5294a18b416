/*
 * Implements ITiamatService by passing session start, event tracking and sending on to one
 * TiamatTracking instance. The app start and resume hooks do nothing.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;
using Newtonsoft.Json;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace JaldaLin;

public class TiamatServiceImplementation : ITiamatService
{
	/// <summary>
	/// One tracker lives as long as this service, so event counts build up across calls until a
	/// successful send clears them.
	/// </summary>
	private readonly TiamatTracking _tracking;
	
	public TiamatServiceImplementation()
	{
		_tracking = new TiamatTracking();
	}

	public void OnAppStart()
	{
	}

	public void OnAppResume()
	{
	}

	/// <summary>
	/// Breaks into an attached debugger and collects the message, stack trace and optional log into
	/// a dictionary.
	/// </summary>
	public void ShitHappens(System.Exception ex, string log = null)
	{
		Debugger.Break();
		
		var parameters = new Dictionary<string, string> { { "message", ex.Message }, { "stacktrace", ex.StackTrace } };
		
		if (log != null)
		{
			parameters.Add("log", log);
		}
	}

	public void SessionStart()
	{
		_tracking.Start();
	}

	public void Track(Tiamat.Events e)
	{
		_tracking.Track(e);
	}

	public void SessionSend()
	{
		_tracking.Send();
	}
}
