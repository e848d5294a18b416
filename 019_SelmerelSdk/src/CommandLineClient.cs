/*
 * Runs command-line requests against the server: Process either logs in or stamps the request with
 * the current user and hands it to the base class. The request, parameter, event-argument and
 * response classes are serializable containers exchanged between the command line and this client.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Selmerel.Core;

#endregion

namespace Selmerel.Sdk
{
    public class CommandLineClient : TransferRestServerClient
	{
		public CommandLineClient(string serverUri) : base(serverUri)
		{
		}

		/// <summary>
		/// Never throws: any exception, from login or from processing, comes back as a response
		/// whose ErrorInfo wraps it.
		/// </summary>
		public CommandLineClientResponse Process(CommandLineClientRequest request)
		{
            try
            {
                // Login returns before UserInfo is stamped, so the login request carries only the
                // user name and password. The returned token and user are stored in the context,
                // which the later requests need.
                if (request.RequestType == CommandLineRequestType.Login)
                {
					LoadPermissions(LoginUser(new LoginModel { User = request.UserName, Password = request.Password }));
					return new CommandLineClientResponse { OutputText = "login success!"};
                }

				// Reads the user name from the shared context; if that context is not set, the
				// resulting exception lands in the catch below.
				request.UserInfo = new UserInfo(JaldaLinContext.UserContext.Name);
                return ProcessRequest(request);
            }
			catch ( Exception ex )
			{	
				return new CommandLineClientResponse{ ErrorInfo = new ErrorInfo(ex)};
			}
		}
		
        public CommandLineClientResponse ProcessRequest(CommandLineClientRequest request)
        {
            // Goes straight to the base class with no login branch and no user stamping, so the
            // caller must fill in UserInfo first.
            return ProcessCommandLineRequest(request);
        }
	}

	[Serializable]
	public class CommandLineClientRequest
	{
		public string ServerUri { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public UserInfo UserInfo { get; set; }
		public long JobId { get; set; }
		public CommandLineRequestType RequestType { get; set; }
		public string FilePath { get; set;}
		public string FileSuffix { get; set;}
		public int InfoIndex { get; set; }
		public int InfoMaxCount { get; set; }
		public string LandlordUri { get; set; }
		/// <summary>
		/// Local unless the caller sets something else.
		/// </summary>
		public ConnectionEnvironment ConnectionEnvironment { get; set; } = ConnectionEnvironment.Local;
		public bool IsCloudDeployment { get; set; }
		public List<long> RegressionIds { get; set; }
		public string DeploymentName { get; set; }
		public string DeployedItem { get; set; }
		
		/// <summary>
		/// Readonly and created with the object, so it is never null; callers add to it instead of
		/// replacing it.
		/// </summary>
		public readonly List< CommandLineJobParameter > Parameters = new List<CommandLineJobParameter>();
	}
	
	[Serializable]
	public class CommandLineJobParameter 
	{
		public string ActionName { get; set; }
		public string ParameterName { get; set; }
		public string Value { get; set; }
	}
	
	[Serializable]
	public class CommandLineClientEventArgs : EventArgs
	{
		public CommandLineClientRequest Request { get; set; }
		public CommandLineClientResponse Response { get; set; }
	}

	[Serializable]
	public class CommandLineClientResponse
	{
		public long JobId { get; set; }
		public CommandLineClientRequest Request { get; set; }
		public string OutputText { get; set; }
		public JobStatus Status { get; set; }
		public ErrorInfo ErrorInfo { get; set; }
		public int StartTraceItemIndex { get; set; }
		public int TraceEntryCount { get; set; }
		public List<long> RegressionIds { get; set; }
	}
}
