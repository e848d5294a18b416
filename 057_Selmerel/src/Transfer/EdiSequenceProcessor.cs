/*
 * Hands out interchange, functional group and transaction set control numbers drawn from persisted
 * sequences named in the partner's settings. OnInitialize builds one SequenceProcessor for each
 * configured name, with batch sizes 1, 1 and 50. The public getters then pull and optionally
 * zero-pad the next value. Exceptions are reported through RaiseUnhandledException rather than
 * thrown. OnClose closes each cached processor.
 */
using System;
using System.Collections.Generic;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    internal class EdiSequenceProcessor : Processor
    {
        public EdiSequenceProcessor(EdiPartner partner, bool isPreviewing)
        {
            Partner = partner;
            IsPreviewing = isPreviewing;
        }

        /// <summary>
        /// Keyed by sequence name, so levels configured with the same name share one sequence and
        /// it is closed only once.
        /// </summary>
        private readonly Dictionary<string,SequenceProcessor> Processors = new Dictionary<string,SequenceProcessor>();
        private readonly bool IsPreviewing;
        private readonly EdiPartner Partner;
        private SequenceProcessor FunctionalGroup;
        private SequenceProcessor Interchange;
        private SequenceProcessor TransactionSet;

        protected override void OnInitialize()
        {
            try
            {
                var seqObj = Partner.SequenceObjects;

                // A level with no sequence name leaves its field null, and its getter then returns
                // "0".
                if (!string.IsNullOrEmpty(seqObj.InterchangeControlNumber))
                    Interchange = BuildProcessor(seqObj.DbInfo, seqObj.InterchangeControlNumber, 1);

                if (!string.IsNullOrWhiteSpace(seqObj.FunctionalGroupControlNumebr))
                    FunctionalGroup = BuildProcessor(seqObj.DbInfo, seqObj.FunctionalGroupControlNumebr, 1);

                if (!string.IsNullOrWhiteSpace(seqObj.TransactionSetControlNumber))
                    TransactionSet = BuildProcessor(seqObj.DbInfo, seqObj.TransactionSetControlNumber, 50);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        public string GetNextInterchangeControlNumber(int minLength = 0)
        {
            return GetNext(Interchange, minLength);
        }

        /// <summary>
        /// Pads on the left with zeros to minLength, for example next value 42 with minLength 5
        /// gives "00042"; minLength 0 returns the digits as they are. Any exception is reported and
        /// "0" is returned.
        /// </summary>
        private string GetNext(SequenceProcessor sp, int minLength)
        {
            try
            {
                var next = sp == null ? 0 : sp.Next();
                var seq = next.ToString();
                if (minLength == 0) return seq;
                return new string('0', minLength - seq.Length) + seq;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
                return "0";
            }
        }

        public string GetNextFunctionalGroupControlNumber(int minLength = 0)
        {
            return GetNext(FunctionalGroup, minLength);
        }

        public string GetNextTransactionSetContrllNumber(int minLength = 0)
        {
            return GetNext(TransactionSet, minLength);
        }

        /// <summary>
        /// Returns the cached processor for a name when one exists. The preview flag is passed
        /// along with UseMemoryGeneratorForPreview set, and the error handler is attached before
        /// Initialize so errors raised during initialisation are already forwarded.
        /// </summary>
        private SequenceProcessor BuildProcessor(DatabaseInfo dbInfo, string sequenceName, int batchSize)
        {
            if (Processors.ContainsKey(sequenceName))
                return Processors[sequenceName];

            var settings = new DataflowItemDataSequenceGenerator
            {
                DbInfo = dbInfo,
                SequenceType = SequenceType.Persisted,
                Name = sequenceName,
                SequenceName = sequenceName,
                BatchSize = batchSize,
                UseMemoryGeneratorForPreview = true,
                Step = 1,
            };

            var processor = new SequenceProcessor(settings, IsPreviewing);
            processor.UnhandledException += procesor_UnhandledException;

            processor.Initialize();
            Processors[sequenceName] = processor;
            return processor;
        }

        private void procesor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        /// <summary>
        /// Each close is wrapped on its own so a failing processor does not stop the others from
        /// closing.
        /// </summary>
        private void Close(SequenceProcessor proc)
        {
            try
            {
                proc?.Close();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected override void OnClose()
        {
            foreach (var proc in Processors.Values)
                Close(proc);

            base.OnClose();
        }
    }
}
