/*
 * Long-valued sequence contract: Next advances, Current reads, and StartValue with Step configure
 * the series.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

interface ISequenceGenerator : IProcessor, IDisposable
{
    long Next();
    long Current { get; }

    long StartValue { get; set; }
    long Step { get; set; }
}
