/*
 * Tracks whether an execution is running, finished or stopped early.
 */
using Selmerel.Core;

namespace Selmerel.Core{public enum ExecutionType
{
    InProgress,
    Completed,
    Terminated,
}}
