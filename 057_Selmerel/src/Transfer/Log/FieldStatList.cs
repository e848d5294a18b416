/*
 * Supplies a FieldStats node for each element path, named by the full path string and carrying
 * this list's statistics level, which defaults to BasicStatistics, so the inherited update step
 * gathers field statistics.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Log;

public class FieldStatList :
  ProfilePathList
 {
   public FieldStatList()
   {
     FieldLevelStatisticsType = FieldLevelStatisticsType.BasicStatistics;
   }

   public FieldStatList(FieldLevelStatisticsType fieldLevelStatisticsTyp)
   {
     FieldLevelStatisticsType = fieldLevelStatisticsTyp;
   }

   public FieldLevelStatisticsType FieldLevelStatisticsType { get; set; }

   protected override MetaElement CreateNew(ObjectPath path)
   {
     var result = new FieldStats(path.ElementIndex, path.MetaElement.Name, path.DataType, path.Type, FieldLevelStatisticsType)
      {
        Name = path.ToString()
      };

     return result;
   }
 }
