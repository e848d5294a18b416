/*
 * Declares the UrlBasedProcessorFactory class, which has no members.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer
{
    public class UrlBasedProcessorFactory
    {
    }
}
