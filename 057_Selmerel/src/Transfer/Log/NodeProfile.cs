/*
 * Keeps running counts for one path: records seen, records with errors or warnings, and the
 * database action taken on each error-free record. Update is the one entry point, and it shares a
 * lock with the private counting step, so calls from several threads don't lose increments.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

public class NodeProfile : INamed
 {
   private readonly object _Locker = new object();

   public NodeProfile()
   {
   }

   public NodeProfile(string path)
   {
     Path = path;
   }

   /// <summary>
   /// An alias of Name that is left out of XML, so the value is written only once, through Name.
   /// </summary>
   [XmlIgnore]
   public string Path
   {
     get => Name;
     set => Name = value;
   }

   public int TotalRecords { get; set; }

   public int ErrorRecords { get; set; }

   public int WarningRecords { get; set; }

   public int InsertedCount { get; set; }

   public int UpdatedCount { get; set; }

   public int DeletedCount { get; set; }

   public int SkippedCount { get; set; }
   public int SkippedUpdateConditionFailedCount { get; set; }

   public int SkippedFilterFailed { get; set; }
   public int SkippedDbRecordIdenticalCount { get; set; }

   public string Name { get; set; }

   private void UpdateDbActionCounts(RecordObject recordObject)
   {
     // Update already holds this lock, and Monitor locks are reentrant, so taking it again here
     // doesn't block.
     lock (_Locker)
     {
       // Only these six actions are counted; any other DatabaseAction value changes no counter.
       switch (recordObject.DatabaseAction)
       {
         case DatabaseAction.Inserted:
           InsertedCount++;
           break;
         case DatabaseAction.Updated:
           UpdatedCount++;
           break;
         case DatabaseAction.Deleted:
           DeletedCount++;
           break;
         case DatabaseAction.Skipped:
           SkippedCount++;
           break;
         case DatabaseAction.SkippedDatabaseRecordIdentical:
           SkippedDbRecordIdenticalCount++;
           break;

         case DatabaseAction.SkippedUpdateConditionFailed:
           SkippedUpdateConditionFailedCount++;
           break;
       }
     }
   }

   public void Update(IDataObject obj)
   {
     lock (_Locker)
     {
       TotalRecords++;

       // Objects that aren't a RecordObject add to TotalRecords only.
       if (obj is RecordObject recordObject)
       {
         // Error and warning are exclusive: a record with 2 errors and 1 warning adds to
         // ErrorRecords only, and it gets no database-action count below.
         if (recordObject.Messages.ErrorCount > 0)
         {
           ErrorRecords++;
         }
         else if (recordObject.Messages.WarningCount > 0)
         {
           WarningRecords++;
         }

         if (recordObject.Messages.ErrorCount == 0)
         {
           UpdateDbActionCounts(recordObject);
         }
       }
     }
   }
 }
