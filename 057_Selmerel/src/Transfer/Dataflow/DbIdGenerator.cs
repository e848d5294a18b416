/*
 * Base for generators whose numbers come from the database through an IDbIdProvider supplied by a
 * subclass. OnInitialize creates and initializes the provider, so Current and Next work only after
 * initialization. Terminate, Close and Dispose forward to the provider when one exists.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    internal abstract class DbIdGenerator : ProcessorBase, ISequenceGenerator
    {
        protected readonly DatabaseInfo DbInfo;
        private readonly bool ResetOnTerminate;
        protected readonly TableInfo TableInfo;
        private IDbIdProvider IdProvider;

        protected DbIdGenerator(DatabaseInfo dbInfo, TableInfo tableInfo, bool resetOnTerminate)
        {
            DbInfo = dbInfo;
            TableInfo = tableInfo;
            ResetOnTerminate = resetOnTerminate;
        }

        public long Current => IdProvider.GetCurrentNumber();

        /// <summary>
        /// StartValue and Step are kept for the interface. Neither Next nor Current reads them, so
        /// the provider alone decides the numbers.
        /// </summary>
        public long StartValue { get; set; }

        public long Step { get; set; }

        public long Next()
        {
            return IdProvider.ClaimNextNumber();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            IdProvider = CreateIdProvider();
            // The rollback flag is applied before Initialize runs.
            IdProvider.RollbackOnTerminate = ResetOnTerminate;
            IdProvider.Initialize();
        }

        protected abstract IDbIdProvider CreateIdProvider();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IdProvider?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnTerminate()
        {
            IdProvider?.Terminate();
            base.OnTerminate();
        }

        protected override void OnClose()
        {
            IdProvider?.Close();
            base.OnClose();
        }
    }
}
