/*
 * Agent-layer exception whose constructors pass a message, an inner exception, or both straight to
 * the CPException base constructors.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Database;

public class AgentException : CPException
{
    public AgentException(string message) : base(message) { }
    public AgentException(string message, Exception inneException) : base(message, inneException) { }
    public AgentException(Exception innerException) : base(innerException) { }
}
