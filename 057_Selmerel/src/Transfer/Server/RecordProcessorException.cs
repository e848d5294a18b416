using System;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// An exceptions that is thrown due to an error occurring in <see cref="RecordProcessorBase"/>.
    /// </summary>
    [Serializable]
	public class RecordProcessorException : TransferExceptionBase
	{
		/// <summary>
		/// Keeps the transfer task that was being processed when the error occurred; it may be
		/// null.
		/// </summary>
		TransferTask _TransferTask; 

		public RecordProcessorException ( string message, TransferTask transferTask ) : base( message )
		{
			_TransferTask = transferTask; 
		}

		public RecordProcessorException(string message, TransferTask transferTask, Exception except)
			: base(message, except)
		{
			_TransferTask = transferTask;
		}

		//
		// Properties
		//

		public TransferTask TransferTask
		{
			get
			{
				return _TransferTask;
			}
			set
			{
				_TransferTask = value;
			}
		}
    }
}
