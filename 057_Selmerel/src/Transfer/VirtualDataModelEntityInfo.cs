/*
 * Describes one cached table of a virtual data model: its virtual and cache layouts, target table,
 * indexes, transfer schedule file and incremental-transfer settings. Verification does nothing
 * unless IsActive is set. It reports table name and schema problems, schedule problems,
 * incremental-field and primary-key gaps, virtual fields missing from the cache layout, and index
 * conflicts through a FlowDocumentVerifier. A schedule can be loaded from disk relative to a model
 * path or from a server archive. Shared resource paths are resolved to absolute paths through a
 * project context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    [FlowTemplateName("VmdlEntityCache")]
    public class VirtualDataModelEntityInfo : FlowItemDataBase, ISupportsIndexes, IHasSharedResourcePaths
    {
        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.VirtualDataModelEntityCache;

        /// <summary>
        /// Initialised to a non-null path, so the UncPath checks in the schedule loaders can read
        /// it directly.
        /// </summary>
        public SharedResourceFilePath TransferScheduleFilePath { get; set; } = new SharedResourceFilePath();
        public DbLayout VirtualModelLayout { get; set; } = new DbLayout();
        public DbLayout DbLayout { get; set; } = new DbLayout();
        public TableInfo TableInfo { get; set; } = new TableInfo();
        public IndexList Indexes { get; set; } = new IndexList();
        public bool IsActive { get; set; }

        /// <summary>
        /// If True, uses incremental cache.
        /// </summary>
        public bool UseIncrementalTransfer { get; set; }
        /// <summary>
        /// Incremental Transfer Field (Pull Log Field)
        /// </summary>
        public string IncrementalTransferFieldName { get; set; }
        /// <summary>
        /// Directory for where the pull log is stored
        /// </summary>
        public SharedResourceFilePath IncrementalScheduleDirectory { get; set; }
        /// <summary>
        /// How frequently should to refresh the cache. For this, add a caching schedule
        /// </summary>
        public NamedSchedule CacheSchedule { get; set; }

        /// <summary>
        /// IncrementalScheduleDirectory has no initialiser, so this array can hold null. The
        /// null-conditional filter below drops it along with any path whose UNC path is blank.
        /// </summary>
        public override IEnumerable<FilePath> FilePaths => new[] { TransferScheduleFilePath, IncrementalScheduleDirectory };
        public IEnumerable<SharedResourceFilePath> SharedResourcePaths => FilePaths.OfType<SharedResourceFilePath>().Where(item => !string.IsNullOrWhiteSpace(item?.UncPath));

        /// <summary>
        /// The base override always verifies the schedule, using the default of the overload below.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            VerifyAll(name, verifier);
        }

        /// <summary>
        /// Lets callers skip the schedule check while keeping every other check.
        /// </summary>
        public void Verify(string name, FlowDocumentVerifier verifier, bool verifySchedule = true)
        {
            VerifyAll(name, verifier, verifySchedule);
        }

        /// <summary>
        /// Returns null when either the model path or the schedule's UNC path is empty. Otherwise
        /// it resolves the schedule's absolute path against virtualModelPath and parses the XML
        /// file. Unlike the server variant, it does not store the result in CacheSchedule.
        /// </summary>
        public NamedSchedule LoadScheduleAtClient(string virtualModelPath)
        {
            if (string.IsNullOrEmpty(virtualModelPath) ||
                string.IsNullOrEmpty(TransferScheduleFilePath.UncPath))
            {
                return null;
            }

            var scheduleAbsolutePath = TransferScheduleFilePath.GetAbsolutePath(virtualModelPath);
            var persister = new ScheduleDocumentPersister();
            return persister.LoadXmlFromFile(scheduleAbsolutePath);
        }

        /// <summary>
        /// Looks for an archive schedule entry whose name equals the UNC path exactly. Whether or
        /// not one is found, CacheSchedule is overwritten, with null when no entry matches and with
        /// the parsed schedule otherwise. The method returns that same value.
        /// </summary>
        public NamedSchedule LoadScheduleAtServer(LorlaviaArchive archive)
        {
            if (string.IsNullOrEmpty(TransferScheduleFilePath.UncPath))
            {
                return null;
            }

            var zipSchedulePath = archive.GetFileList(FileType.Schedule).Where(x => x == TransferScheduleFilePath.UncPath).FirstOrDefault();
            if (string.IsNullOrWhiteSpace(zipSchedulePath))
            {
                CacheSchedule = null;
                return CacheSchedule;
            }

            // The using declaration disposes the entry stream once parsing returns.
            using var itemStream = archive.CreateArchiveItemReadStream(zipSchedulePath);
            CacheSchedule = new ScheduleDocumentPersister().LoadXmlFromStream(zipSchedulePath, itemStream);
            return CacheSchedule;
        }

        /// <summary>
        /// Runs the base checks first, then the table, schedule, incremental, key, layout and index
        /// checks in that order, all adding to the same verifier. Most problems here are warnings;
        /// the schedule, layout-map and layout-emptiness checks add errors.
        /// </summary>
        private void VerifyAll(string name, FlowDocumentVerifier verifier, bool verifySchedule = true)
        {
            if (!IsActive)
            {
                return;
            }

            base.Verify(name, verifier);

            if (string.IsNullOrWhiteSpace(TableInfo?.Name))
            {
                verifier.AddMessage($"{Localizable.Messages.TableInfo.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTableNameCannotBeNullOrEmpty.Text, name), MessageType.Warning);
            }

            if (string.IsNullOrWhiteSpace(TableInfo?.Schema))
            {
                verifier.AddMessage($"{Localizable.Messages.TableInfo.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheSchemaNameCannotBeNullOrEmpty.Text, name), MessageType.Warning);
            }

            // Validity against the repository provider is only checked for a non-blank name, so a
            // blank name produces just the warning above.
            if (!string.IsNullOrWhiteSpace(TableInfo?.Name) && !verifier.Host.DbProviders.GetRepositoryProvider().IsTableNameValid(TableInfo.Name))
            {
                verifier.AddMessage($"{Localizable.Messages.TableInfo.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTableNameIsInvalid.Text, name), MessageType.Warning);
            }

            if (verifySchedule)
            {
                VerifySchedule(name, verifier);
            }

            // The three incremental checks apply only when UseIncrementalTransfer is set. A blank
            // field name warns here; a named field must exist in DbLayout; and DbLayout must have
            // a primary key.
            if (UseIncrementalTransfer && string.IsNullOrWhiteSpace(IncrementalTransferFieldName))
            {
                verifier.AddMessage($"{Localizable.Messages.Schedule.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTableIcrementalfieldIsMissing.Text, name), MessageType.Warning);
            }

            if (UseIncrementalTransfer && !string.IsNullOrWhiteSpace(IncrementalTransferFieldName) && !DbLayout.Fields.Contains(IncrementalTransferFieldName))
            {
                verifier.AddMessage($"{Localizable.Messages.Schedule.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTableIcrementalfieldP0NotFoundInLayout.Text, IncrementalTransferFieldName, name), MessageType.Warning);
            }

            if (UseIncrementalTransfer && !this.DbLayout.HasPrimaryKey)
            {
                verifier.AddMessage($"{Localizable.Messages.Schedule.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTablePrimaryKeyIsMissingWhileIncrementalReadIsUsed.Text, name), MessageType.Warning);
            }

            // The virtual layout needs a primary key whether or not incremental transfer is used.
            if (!this.VirtualModelLayout.HasPrimaryKey)
            {
                verifier.AddMessage($"{Localizable.Messages.VirtualADMLayout.Text} :: {Name}", string.Format(Localizable.Messages.PrimaryKeyIsMissing.Text, name), MessageType.Warning);
            }
            VerifyLayouts(name, verifier);
            VerifyIndexes(name, verifier);
        }

        /// <summary>
        /// A missing relative path adds an error and stops there, so loading is never attempted.
        /// Note that the model name is passed as the path that the schedule file is resolved
        /// against.
        /// </summary>
        private void VerifySchedule(string modelName, FlowDocumentVerifier verifier)
        {
            if (!IsActive)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(TransferScheduleFilePath?.RelativePath))
            {
                verifier.AddError($"{Localizable.Messages.Schedule.Text} :: {Name}", Localizable.Messages.VirtualCacheTableScheduleIsMissing.Text, modelName);
                return;
            }

            try
            {
                NamedSchedule sch = LoadScheduleAtClient(modelName);
                var context = new VerificationContext()
                {
                };
                // Any exception from loading or verifying the schedule is caught below and
                // reported as one error, with the exception message appended after a line break.
                sch.Schedule.Verify(context);

                // Only errors get the schedule context type; warnings are added unchanged.
                foreach (var item in context.Errors)
                {
                    item.ContextType = Localizable.Messages.Schedule.Text;
                }

                verifier.AddMessages(sch.Name, context.Errors);
                verifier.AddMessages(sch.Name, context.Warnings);

            }
            catch (Exception ex)
            {
                verifier.AddError($"{Localizable.Messages.Schedule.Text} :: {Name}", string.Format(Localizable.Messages.VirtualCacheTableScheduleIsInError.Text, TransferScheduleFilePath?.RelativePath, modelName) + "\n\r" + ex.Message, modelName);
            }
        }

        /// <summary>
        /// Verifies the cache layout's fields, then checks that virtual fields map into it, then
        /// verifies the virtual layout. An empty virtual layout adds an error instead of running
        /// field verification. Only the virtual layout's messages are deduplicated with
        /// VerificationMessageComparer before they are added.
        /// </summary>
        private void VerifyLayouts(string name, FlowDocumentVerifier verifier)
        {
            var context = new LayoutVerificationContext(DbLayout);
            DbLayout.Fields.Verify(context);

            foreach (var error in context.Errors)
            {
                error.ContextType = Localizable.Messages.VirtualCacheLayout.Text;
            }

            verifier.AddMessages(name, context.Errors);
            verifier.AddMessages(name, context.Warnings);

            VerifyCacheLayoutMaps(name, verifier);

            context = new LayoutVerificationContext(VirtualModelLayout);
            if (VirtualModelLayout.Fields.Count > 0)
            {
                VirtualModelLayout.Fields.Verify(context);
            }
            else
            {
                verifier.AddError(Name, string.Format(Localizable.Messages.VirtualADMLayoutEmpty.Text, name));
            }

            foreach (var error in context.Errors)
            {
                error.ContextType = Localizable.Messages.VirtualADMLayout.Text;
            }

            foreach (var warning in context.Warnings)
            {
                warning.ContextType = Localizable.Messages.VirtualADMLayout.Text;
            }

            verifier.AddMessages($"{Localizable.Messages.VirtualCacheLayout.Text} :: {Name}", context.Errors.Distinct(new VerificationMessageComparer()));
            verifier.AddMessages($"{Localizable.Messages.VirtualCacheLayout.Text} :: {Name}", context.Warnings.Distinct(new VerificationMessageComparer()));
        }

        private void VerifyCacheLayoutMaps(string name, FlowDocumentVerifier verifier)
        {
            // Reports at most three missing fields, then one summary error. For example, if fields
            // A, B and C are missing and a fourth field D follows, A, B and C each get an error.
            // At D the count is 3, so the summary is added and the loop ends, even if D itself is
            // present.
            int errorCount = 0;
            foreach (DbLayoutField field in VirtualModelLayout.Fields)
            {
                if (errorCount >= 3)
                {
                    verifier.AddError($"{Localizable.Messages.VirtualCacheLayout.Text} :: {Name}", string.Format(Localizable.Messages.ManyFieldsMissingFromCacheLayoutPleaseRefreshLayout.Text));
                    break;
                }

                if (!DbLayout.Fields.Contains(field.Name))
                {
                    verifier.AddError($"{Localizable.Messages.VirtualADMLayout.Text} :: {Name}", string.Format(Localizable.Messages.VirtualADMLayoutFieldDoesNotHaveACorrespondingFIeldInCacheLayout.Text, field.Name));
                    errorCount++;
                }
            }
        }

        private void VerifyIndexes(string name, FlowDocumentVerifier verifier)
        {
            // Counts indexes flagged as primary-key constraints; two or more add one message, not
            // one per extra index.
            if (Indexes.Where(item => item.IsPrimaryKeyConstraint).Select(item => item.Name).Count() > 1)
            {
                verifier.AddMessage($"{Localizable.Messages.Indexes.Text} :: {Name}", string.Format(Localizable.Messages.CannotHaveMoreThanOneIndexWithPrimaryKey.Text));
            }

            if (Indexes.Where(item => item.IsClustered).Select(item => item.Name).Count() > 1)
            {
                verifier.AddMessage($"{Localizable.Messages.Indexes.Text} :: {Name}", string.Format(Localizable.Messages.CannotHaveMoreThanOneClusteredIndex.Text));
            }

            // Only the first zero-column index is named in the error, even when several have no
            // columns.
            if (Indexes.Any(item => item.Columns.Count < 1))
            {
                verifier.AddError($"{Localizable.Messages.Indexes.Text} :: {Name}", string.Format(Localizable.Messages.IndexCannothaveZeroColumns.Text, Indexes.FirstOrDefault(item => item.Columns.Count < 1)?.Name));
            }
        }

        /// <summary>
        /// Returns 0 for a null repository. Otherwise it sums the counts the repository returns for
        /// each shared resource path with a non-blank UNC path.
        /// </summary>
        internal int SetAbsolutePaths(string referencePath, IProjectContext repository, string searchPathIfNotFound = null)
        {
            int count = 0;
            if (repository == null)
            {
                return 0;
            }

            foreach (var item in SharedResourcePaths)
            {
                count += repository.SetAbsolutePath(item, referencePath, searchPathIfNotFound);
            }

            return count;
        }
        #region Abstract Methods

        /// <summary>
        /// The descriptor holds only the template type line.
        /// </summary>
        public override void AppendDescriptor(StringBuilder sb)
        {
            sb.AppendLine($"Action Type: {this.TemplateType}");
        }

        #endregion
    }
}
