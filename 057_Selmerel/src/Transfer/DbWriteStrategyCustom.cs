/*
 * Writes records by a fixed rule taken from the writer options. If a native upsert command exists
 * it is used. Otherwise an existence select decides between the configured record-exists and
 * record-does-not-exist actions. Delete, update and select are all requested because any of those
 * actions may run.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

internal class DbWriteStrategyCustom : DbWriteStrategyWithKey
{
   public DbWriteStrategyCustom(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context) : base(writer, layout, context)
   {
      NeedsDelete = true;
      NeedsUpdate = true;
      NeedsSelect = true;
   }

   [XmlAttribute]
   public RecordExistsAction RecordExistsAction => Options.RecordExistsAction;
   [XmlAttribute]
   public RecordDoesNotExistAction RecordDoesNotExistAction => Options.RecordDoesNotExistAction;

   protected override void WriteRecord(RecordObject record)
   {
      // Each call starts from Unknown; the skip and delete-and-insert branches then set their own
      // value.
      record.DatabaseAction = DatabaseAction.Unknown;

      try
      {
         ProcessWithoutUpdateConditions(record);
      }
      catch (WriterCommandRecordException)
      {
         throw;
      }
      catch (WriterRecordException)
      {
         RaiseWriteCompleted(record);
         throw;
      }
   }

   private void ProcessWithoutUpdateConditions(RecordObject record)
   {
      // Both a null command and a DbWriterCommandNull mean no native upsert was prepared.
      if (CommandSet.Upsert is not DbWriterCommandNull and not null)
      {
         CommandSet.UpsertRecord(record);
         return;
      }

      if (!RecordExists(record))
      {
         ExecuteRecordDoesNotExistAction(record, RecordDoesNotExistAction);
         return;
      }

      ExecuteRecordExistsAction(record, RecordExistsAction);
   }



   private void ExecuteRecordExistsAction(RecordObject record, RecordExistsAction recordExistsAction)
   {
      switch (recordExistsAction)
      {
         case RecordExistsAction.Update:
         // The conditional variants run the same update as the unconditional one here.
         case RecordExistsAction.ConditionallyUpdate:
            CommandSet.UpdateRecord(record);
            break;

         case RecordExistsAction.DeleteAndInsert:
         case RecordExistsAction.ConditionallyDeleteAndInsert:
            // Deletes first and then inserts, replacing the existing row.
            CommandSet.DeleteRecord(record, false);
            CommandSet.InsertRecord(record);
            record.DatabaseAction = DatabaseAction.DeletedAndInserted;
            break;

         case RecordExistsAction.Skip:
            record.DatabaseAction = DatabaseAction.Skipped;
            RaiseWriteCompleted(record);
            break;
      }
   }

   private void ExecuteRecordDoesNotExistAction(RecordObject record,
      RecordDoesNotExistAction recordDoesNotExistAction)
   {
      switch (recordDoesNotExistAction)
      {
         case RecordDoesNotExistAction.Create:
            CommandSet.InsertRecord(record);
            break;

         case RecordDoesNotExistAction.Skip:
            record.DatabaseAction = DatabaseAction.Skipped;
            RaiseWriteCompleted(record);
            break;
      }
   }
}
