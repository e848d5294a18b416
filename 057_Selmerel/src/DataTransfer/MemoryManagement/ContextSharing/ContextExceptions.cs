/*
 * Two exceptions that carry only a message, for a shared context that cannot be found or has
 * expired.
 */
using System;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing;

public class ContextNotFoundException(string message) : Exception(message);
public class ContextExpiredException(string message) : Exception(message);
