/*
 * Internal processor with six handler methods in the sender and event args shape, covering engine
 * termination, end, job termination, failed verification, unhandled exceptions and completion.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	internal interface IEngineListener : IProcessor
	{
		void OnEngineTerminated(object sender, UnhandledErrorEventArgs e);

		void OnEngineEnded(object sender, FlowEngineEventArgs args);

		void OnEngineJobTerminating(object sender, FlowEngineEventArgs args);

		void OnEngineVerificationFailed(object sender, FlowEngineEventArgs args);

		void OnEngineUnhandledException(object sender, UnhandledErrorEventArgs args);

        void OnEngineCompleted(object sender, EventArgs aregs);
	}
}
