/*
 * Error raised when a deployment fails validation or setup, with an optional inner exception
 * passed to CPException.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
	public class VirtualModelDeploymentException : CPException
	{
        public VirtualModelDeploymentException(string message, Exception innerException): base(message, innerException) { }

        public VirtualModelDeploymentException(string message) : base(message) {}
    }
}
