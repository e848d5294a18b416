/*
 * Console logger that writes messages to standard output, can log the calling method's name, and
 * can pause for a key press.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using System.Runtime.CompilerServices;

namespace  Selmerel.Transfer
{
	public class Logger : ILogger
	{
		public void Log(string message)
		{
			Console.WriteLine(message);
		}
		public void Log()
		{
			var method = GetMyMethodName();
			this.Log(method);
		}
		public void Wait()
		{
			Console.WriteLine(Localizable.Messages.PressAnyKeyToContinue.Text);
			Console.ReadKey();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetMyMethodName()
		{
			// Frame 2 skips this method and Log(), so it names Log's caller; NoInlining keeps that
			// frame count right.
			var st = new System.Diagnostics.StackFrame(2);
			var sf = st.GetMethod();
			return (sf.DeclaringType + ":" + sf.Name);
		}
	}
}
