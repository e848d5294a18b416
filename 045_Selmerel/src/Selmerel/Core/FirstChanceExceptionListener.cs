/*
 * Watches every first-chance exception in the process, logs it through Serilog unless its exact
 * type is ignored, and turns selected ones into error reports. Register hooks the AppDomain event;
 * the handler filters with the record and ignore tables built in the static constructor, or
 * records everything on the thread whose id UsageTracker.RecordAllExceptionsForThread holds.
 * RecordException builds an ErrorInfo with the current request path, then raises the static
 * FirstChanceException event and an ExceptionEvent through JaldaLinContext.EventManager. A
 * thread-static flag keeps exceptions thrown during that work from being recorded recursively.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Selmerel.DataContracts.Server;
using Selmerel.Events;
using Selmerel.Events.ErrorEvents;
using Selmerel.Core.Files;
using Selmerel.Localization;
using EventHandler = System.EventHandler;
using Microsoft.AspNetCore.Http;
using SelmerelApiUnauthorizedException = Selmerel.Core.SelmerelApiUnauthorizedException;
using Console = System.Console;
using SecurityException = Selmerel.Core.SecurityException;
using Serilog;

namespace Selmerel.Core
{
	public static class FirstChanceExceptionListener
	{
		/// <summary>
		/// Both tables match the exact runtime type from GetType, so derived types fall outside
		/// them: a TaskCanceledException is neither recorded nor ignored, though
		/// OperationCanceledException is ignored.
		/// </summary>
		private static readonly Dictionary<Type, Type> ExceptionsToRecord = new();
		private static readonly Dictionary<Type, Type> ExceptionsToIgnore = new();

		/// <summary>
		/// True while RecordException runs on this thread; an exception thrown while building or
		/// raising the report re-enters the handler on the same thread and stops at the check in
		/// RecordException.
		/// </summary>
		[ThreadStatic] private static bool Recording;

		private static IHttpContextAccessor _httpContextAccessor;
		public static IHttpContextAccessor HttpContextAccessor
		{
			get => _httpContextAccessor;
			set
			{
				// Only the first non-null assignment sticks; later sets are dropped silently.
				if (_httpContextAccessor == null)
				{
					_httpContextAccessor = value;
				}
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		static FirstChanceExceptionListener()
		{
			// Exceptions which are always recorded.
			Record(typeof(NullReferenceException));
			Record(typeof(IndexOutOfRangeException));
			Record(typeof(ArgumentNullException));
			Record(typeof(ArgumentOutOfRangeException));
			Record(typeof(InvalidCastException));
			Record(typeof(DivideByZeroException));
			Record(typeof(NotImplementedException));
			Record(typeof(TypeLoadException));
			Record(typeof(OutOfMemoryException));
			Record(typeof(DbProviderException));
			Record(typeof(SecurityException));
			Record(typeof(RecordableException));

			// Exceptions which will never be recorded

			Ignore(typeof(InvalidOperationException));
			Ignore(typeof(OperationCanceledException));
			Ignore(typeof(TenantNotFoundException));
			Ignore(typeof(SelmerelApiUnauthorizedException));
			Ignore(typeof(EmptySubdomainException));
			Ignore(typeof(NotSupportedException));
			Ignore(typeof(System.Net.Sockets.SocketException));
			Ignore(typeof(FSDataNotFoundException));
			Ignore(typeof(System.IO.IOException));
		}

        /// <summary>Registers exception handler on AppDomain.FirstChanceException</summary>
        /// <param name="domain">The listener is attached to the current domain only when this is null</param>
        public static void Register(AppDomain domain = null)
        {
            if (null == domain)
            {
                AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            }
           
        }

        private static void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
	        // Logging is separate from the record decision, so unlisted types are logged even when
	        // not recorded.
	        if (!ExceptionsToIgnore.ContainsKey(e.Exception.GetType()))
	        {
		        Log.Error(e.Exception, "First-chance exception");
	        }

            // On the thread chosen by UsageTracker every exception is recorded, ignored types
            // included, and the console write is skipped.
            if (UsageTracker.RecordAllExceptionsForThread == Environment.CurrentManagedThreadId)
            {
                RecordException(e.Exception, sender);
                return;
            }

			if (!ShouldRecordException(e))
				
				return; 

			Console.WriteLine(e.Exception);
			RecordException(e.Exception, sender);

        }

		private static bool ShouldRecordException(FirstChanceExceptionEventArgs e)
        {
            Type exType = e.Exception.GetType();

            if (ExceptionsToRecord.ContainsKey(exType)) return true;
            if (ExceptionsToIgnore.ContainsKey(exType)) return false;

            // If we aren't explicitly ignoring or recording, record it when it wraps an exception
            // that isn't ignored.

			var innerExType = e.Exception.InnerException?.GetType();
            // Only one level is examined: an unlisted wrapper around a NullReferenceException is
            // recorded, around an IOException it is not, and with no inner exception it is not.
            if (null != innerExType) return !ExceptionsToIgnore.ContainsKey(innerExType);
			return false;
        }

        public static event EventHandler<UnhandledErrorEventArgs> FirstChanceException;

        private static void RecordException(Exception exception, object sender)
        {
            if (Recording) return;
            Recording = true;

			try
			{
				// With no subscribers nothing is reported, not even the ExceptionEvent raised
				// further down.
				if (null == FirstChanceException) return;

				//Don't record database errors that don't concern the repository.
				var dbProviderEx = exception as DbProviderException;
				if (null != dbProviderEx)
				{
					var errorCtx = dbProviderEx.ErrorContext;
					if (null != errorCtx)
						if (!errorCtx.IsRepository)
							return;
				}

				var ei = new ErrorInfo(exception);
				var uri = HttpContextAccessor?.HttpContext?.Request.Path;

				if (!string.IsNullOrEmpty(uri))
				{
					ei.AdditionalData += $"\nUri: {uri}";
				}
				ei.StackTrace = exception.ToString();

				FirstChanceException(sender, new UnhandledErrorEventArgs(ei));

				RaiseExceptionEvent(ei, exception, sender);
			}
			finally
			{
				Recording = false;
			}
		}

		private static void RaiseExceptionEvent(ErrorInfo errorInfo, Exception exception, object sender)
		{
			ExceptionEvent exceptionEvent;
			if (errorInfo.IsCPException || errorInfo.IsAPIException) { exceptionEvent = new HandledExceptionEvent(errorInfo, sender); }
			else
			{
				// True only for exact types in the record table; exceptions reached via the
				// inner-exception rule or the thread override get IsCritical false but still
				// Critical verbosity.
				var isCritical = ExceptionsToRecord.ContainsKey(exception.GetType());
				exceptionEvent = new UnhandledExceptionEvent(errorInfo, sender) { Verbosity = EventVerbosity.Critical, IsCritical = isCritical };			
			}

			JaldaLinContext.EventManager.RaiseEvent(exceptionEvent);
		}
		/// <summary>
		/// Dictionary.Add throws on a duplicate type, failing type initialization; a type in both
		/// tables is recorded, since the record table is checked first, but not logged.
		/// </summary>
		private static void Record(Type type)
		{
			ExceptionsToRecord.Add(type, type);
		}

		private static void Ignore(Type type)
		{
			ExceptionsToIgnore.Add(type, type);
		}

    }
}
