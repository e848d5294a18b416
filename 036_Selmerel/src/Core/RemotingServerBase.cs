using static Selmerel.Localization.Localizable;
using System.Runtime.Remoting;
using System;

namespace Selmerel.Core
{
	/// <summary>
	/// Base class for component remoting. Contains necessary functionality such as running actions
	/// inside <see cref="TryAction"/>/<see cref="TryAction{TR}"/> methods but converts all exceptions
	/// and errors into an <see cref="Selmerel.Core.Response"/> class that is serializable across a 
	/// remoting boundary.
	/// </summary>
	/// <typeparam name="T">The type of the server component model. One of <see cref="Selmerel.Core.IServer"/>.</typeparam>
	public class RemotingServerBase<T> : MarshalByRefObjectCore where T : IServer
	{
		protected readonly T Server;

		public RemotingServerBase(T server)
		{
			Server = server;
		}

		/// <summary>
		/// The name of the component instance.
		/// </summary>
		public string Name
		{
			// Name reads and writes the wrapped server directly, so setting it renames the server
			// component itself.
			get => Server.Name;
			set => Server.Name = value;
		}

		/// <summary>
		/// Disable Remoting lifetime timeout.
		/// </summary>
		/// <returns></returns>
		public override object InitializeLifetimeService() => null;

		/// <summary>
		/// Run an action and return the result as <see cref="Selmerel.Core.Response"/>.
		/// </summary>
		/// <param name="action">Action to run.</param>
		/// <returns></returns>
		protected Response Run(Action action) => DelegateStaticMethods.RunAndRespond(action);

		/// <summary>
		/// Run a function and return its result as  <see cref="Selmerel.Core.Response"/>.
		/// </summary>
		/// <typeparam name="TR">The type of result returned by the function.</typeparam>
		/// <param name="funcToRun">The function to run.</param>		
		protected Response<TR> Run<TR>(Func<TR> funcToRun) => DelegateStaticMethods.RunAndRespond(funcToRun);
	}
}
