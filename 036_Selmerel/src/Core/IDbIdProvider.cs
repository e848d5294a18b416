/*
 * Disposable number source that reads or sets the current number or claims the next one.
 */
using System;
namespace Selmerel.Core
{
	public interface IDbIdProvider: IProcessor, IDisposable
	{
		bool RollbackOnTerminate { get; set; }
		long GetCurrentNumber();
		void SetCurrentNumber(long number);
		long ClaimNextNumber();
	}
}
