/*
 * Synchronises a stream of records with a database table. Incoming records are buffered in a
 * sorter keyed on the sync key fields. During the sync, the sorted records become the source
 * reader, and the destination table joined to the keys-only temp table becomes the destination
 * reader. A diff processor compares the two, and each result can have per-field survivor rules
 * applied before RecordCompleted is raised. OnInitialize must run first, because Process,
 * EndOfInput and the source reader all use the sorter it creates.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Server;

#nullable enable

namespace Selmerel.Transfer.Dataflow
{
    internal class SyncProcessorEtl : SyncProcessorEtlBase
    {
        #region Fields

        /// <summary>
        /// Compares records on the key field indexes only, with case sensitivity taken from the
        /// sync settings.
        /// </summary>
        private readonly KeyComparer Comparer;
        private readonly int[] KeyFieldIndexes;
        private readonly DataflowItemDataSync Sync;
        private readonly ValueComparer ValueComparer = new(true, false);

        private SortProcessor Sorter = null!;
        /// <summary>
        /// True when any layout field uses a survivor rule other than New; otherwise no per-field
        /// merging happens.
        /// </summary>
        private bool HasSurvivalTypes;

        #endregion


        public SyncProcessorEtl
        (
            IFlowRuntimeContext context,
            DataflowItemDataSync sync
        ) : base(context, sync)
        {
            Sync = sync;
            TempTableName = Selmerel.Localization.Localizable.Strings.Sync;
            // Keys are layout fields whose Name appears in KeyFields. Their Index values feed both
            // the sorter's comparer and the diff processor.
            Keys = Sync.DbLayout.Fields.Cast<DbLayoutField>().Where(item => Sync.KeyFields.Contains(item.Name)).ToList();
            KeyFieldIndexes = Keys.Select(item => item.Index).ToArray();
            Comparer = KeyComparer.Create(KeyFieldIndexes);

            Comparer.IsCaseSensitive = Sync.IsCaseSensitive;
        }


        /// <summary>
        /// The temp table holds only key columns, which the destination reader joins on.
        /// </summary>
        protected override bool TempTableKeysOnly => true;

        protected override void OnInitialize()
        {
            base.OnInitialize();

            HasSurvivalTypes = Sync.Layout.Fields.Cast<DbLayoutField>().Any(item => item.SurvivorValueType != SyncSurvivedValueType.New);

            Sorter = new(Sync.DbLayout, Comparer)
            {
                Context = Context
            };

            Sorter.UnhandledException += (_, info) => RaiseUnhandledException(info);
            Sorter.Initialize();
        }

        public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
        {
            // The sorter is notified of end of input before the base class.
            Sorter.EndOfInput(completedPrecedingActions, endOfInputComplete);
            base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        }

        public override void Process(RecordObject obj)
        {
            // Each record goes both to the base class and into the sorter, which later supplies
            // the sorted source stream.
            base.Process(obj);
            Sorter.Add(obj);
        }

        protected override void PerformSync()
        {
            using var sourceReader = GetSourceReader();
            using var destinationReader = GetDestinationReader();
            // A null reader means opening it failed and the error was already raised. The method
            // then returns without running the synchronizer, and the source reader is still
            // disposed.
            if(destinationReader is null)
            {
                return;
            }

            RunSynchronizer(sourceReader, destinationReader);
        }

        private void RunSynchronizer(IReader sourceReader, IReader destinationReader)
        {
            try
            {
                var processor = new SyncDiffProcessor(Sync.DbLayout, sourceReader, destinationReader, KeyFieldIndexes.ToList(), Sync.IsCaseSensitive);
                processor.UnhandledException += (_, info) => RaiseUnhandledException(info);
                processor.SyncCompleted += Processor_SyncCompleted;
                processor.Initialize();
                processor.Start();
            }
            finally
            {
                // Completion is raised even when initialising or starting the diff processor
                // throws; such an exception still propagates afterwards.
                RaiseCompleted();
            }
        }

        public event EventHandler<SyncEventArgs>? RecordCompleted;

        private void Processor_SyncCompleted(object? sender, SyncEventArgs args)
        {
            // Survivor merging needs the new record, the existing record and the result object. If
            // any is missing, the arguments are forwarded unchanged.
            if (HasSurvivalTypes && args.Primary is not null && args.Secondary is not null && args.RecordObject is not null)
            {
                SetSurvivorValue(args.Primary, args.Secondary, args.RecordObject);
            }


            RecordCompleted?.Invoke(this, args);
        }

        private void SetSurvivorValue(IDataObject newObject, IDataObject existingObj, IEditableObject resultObject)
        {
            if (!HasSurvivalTypes)
            {
                return;
            }

            // Walks result elements by position and reads the layout field at the same position.
            // Fields with the New rule keep the value already in the result.
            for (int i = 0; i < resultObject.Meta.Elements.Count; i++)
            {
                var field = (DbLayoutField)Sync.Layout.Fields[i];
                if(field.SurvivorValueType == SyncSurvivedValueType.New)
                {
                    continue;
                }

                resultObject.SetValue(i, GetSurvivedValue(field, newObject, existingObj));
            }
        }

        /// <summary>
        /// Resolves one field's value from the new and existing records by the field's survivor
        /// rule. A rule not listed here falls back to the new value.
        /// </summary>
        private object? GetSurvivedValue(DbLayoutField field, IDataObject newObj, IDataObject? existingObj)
        {
            var newValue = newObj?.GetValue(field.Index);
            var existingValue = existingObj?.GetValue(field.Index);
            switch (field.SurvivorValueType)
            {
                case SyncSurvivedValueType.New:
                    return newValue;
                case SyncSurvivedValueType.Existing:
                    return existingValue;
                case SyncSurvivedValueType.ExistingValueIfNewIsNull:
                    return newValue ?? existingValue;
                case SyncSurvivedValueType.NewValueIfExistingIsNull:
                    return existingValue ?? newValue;
                case SyncSurvivedValueType.Higher:
                {
                    // Ties go to the existing value. For example, new 5 and existing 7 compare
                    // below zero, so 7 survives; with 7 and 7, the existing 7 is kept.
                    if (ValueComparer.CompareValues(newValue, existingValue) > 0)
                    {
                        return newValue;
                    }
                    else
                    {
                        return existingValue;
                    }
                }
                case SyncSurvivedValueType.Lower:
                {
                    // Ties also go to the existing value here; only a strictly smaller new value
                    // wins.
                    if (ValueComparer.CompareValues(newValue, existingValue) < 0)
                    {
                        return newValue;
                    }
                    else
                    {
                        return existingValue;
                    }
                }
            }

            return newValue;
        }

        private IReader GetSourceReader()
        {
            // Reads the buffered records in key order from the sorter; PerformSync disposes the
            // opened reader.
            var reader = new CollectionReader(Sorter.GetRecords());
            reader.Open();
            return reader;
        }

        protected override void OnClose()
        {
            // The null-conditional call covers close and terminate running when OnInitialize never
            // created the sorter.
            Sorter?.Close();
            base.OnClose();
        }

        protected override void OnTerminate()
        {
            Sorter?.Terminate();
            base.OnTerminate();
        }


        private IReader? GetDestinationReader()
        {
            try
            {
                // Joins the destination table to the temp table on the key fields, so only rows
                // whose keys were staged are read.
                var reader = new DbReaderWithJoin(Sync.DbLayout, Connection!, Sync.TableInfo, TempTable.FullTableName, Sync.KeyFields.ToArray());
                reader.Open();
                return reader;
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }

            return null;
        }
    }
}
