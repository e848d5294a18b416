/*
 * SQL Server query texts for loading a model's metadata by name. The object, relationship, lookup
 * and query loaders use FOR XML EXPLICIT: the Tag and Parent columns set the nesting, and column
 * names of the form Element!Tag!Attribute set the XML element and attribute names, such as
 * CPMetaObject and CPMetaElement, which match the serialization attributes on the meta classes.
 * Parents are placed before their children by the ORDER BY on each query. The three name-list
 * queries return a plain column of active names for the model given in @ModelName.
 */
using System.Data.Common;

namespace Selmerel.Core
{
    public class MetaModelLoaderSQL
    {
        /// <summary>
        /// Returns one BizObjName for each active business object in the model.
        /// </summary>
        public const string ObjectNameListSQL = @"select BizObjName
			from BizObj
			join BizModel on BizObj.BizModelId = BizModel.BizModelId
			where BizObj.IsActive = 1 and BizModelName = @ModelName";

        /// <summary>
        /// Search objects of type 'SRCH'; the lookup query below differs only in selecting type
        /// 'LKUP'.
        /// </summary>
        public const string QueryObjectNameListSQL = @"select SearchObjName
			from SearchObj
			join BizModel on SearchObj.BizModelId = BizModel.BizModelId
			where SearchObj.IsActive = 1 and BizModelName = @ModelName
			and SearchObj.SearchObjType = 'SRCH'";

        public const string LookupObjectNameListSQL = @"select SearchObjName
			from SearchObj
			join BizModel on SearchObj.BizModelId = BizModel.BizModelId
			where SearchObj.IsActive = 1 and BizModelName = @ModelName
			and SearchObj.SearchObjType = 'LKUP'";

        /// <summary>
        /// Tag 1 is the object row with every element column null; each tag 2 row, with Parent 1,
        /// becomes one CPMetaElement inside it. UNION ALL keeps every row. Ordering by name then
        /// SequenceNum puts the tag 1 row first, since its null SequenceNum sorts before any value
        /// in ascending order. The inner join to UserDefType drops elements without a type, while
        /// the outer joins leave LookupObjectName and Format null when no lookup or format is set.
        /// Several columns are renamed for the target, such as IsDisplayElem to IsLogical and
        /// Prompt to Label, and CaseType and Alignment are upper-cased.
        /// </summary>
        public const string MetaObjectLoaderSQL = @"Select 1 as Tag, 
Null as Parent,
BizObj.BizObjId as 		[CPMetaObject!1!ID], 
BizObj.BizObjName as 		[CPMetaObject!1!Name],
BizObj.TableName as			[CPMetaObject!1!TableName],
BizObj.FormName as			[CPMetaObject!1!FormName],
null as				[CPMetaElement!2!ID],
null as 			[CPMetaElement!2!ColumnName],
null as 			[CPMetaElement!2!UDTName],
null as 			[CPMetaElement!2!IsNullAllowed],
null as 			[CPMetaElement!2!IsPrimaryKey],
null as 			[CPMetaElement!2!IsForeignKey],
null as 			[CPMetaElement!2!DefaultType],
null as 			[CPMetaElement!2!DefValue],
null as 			[CPMetaElement!2!SpreadColTitle],
null as 			[CPMetaElement!2!IsUpdateAllowed],
null as 			[CPMetaElement!2!SpreadColSeq],
null as 			[CPMetaElement!2!IsActive],
null as 			[CPMetaElement!2!IsLogical],
null as 			[CPMetaElement!2!AlphaCase],
null as 			[CPMetaElement!2!Alignment],
null as 			[CPMetaElement!2!MinLength],
null as 			[CPMetaElement!2!SpreadColWidthMin],
null as 			[CPMetaElement!2!SpreadColWidthMax],
null as 			[CPMetaElement!2!BizObjElemPic],
null as 			[CPMetaElement!2!TooltipText],
null as 			[CPMetaElement!2!Label],
null as 			[CPMetaElement!2!MaxLength],
null as 			[CPMetaElement!2!Description],
null as 			[CPMetaElement!2!LookupObjectName],
null as 			[CPMetaElement!2!Name],
null as 			[CPMetaElement!2!IsSysGenKey],
null as 			[CPMetaElement!2!SequenceNum],
null as 			[CPMetaElement!2!LookupWhereClause],
null as 			[CPMetaElement!2!DecLength],
null as 			[CPMetaElement!2!IsLockNum],
null as 			[CPMetaElement!2!ElementSource],
null as 			[CPMetaElement!2!IsCreateDate],
null as 			[CPMetaElement!2!IsLastUpdateDate],
null as 			[CPMetaElement!2!Format]
from BizObj join BizModel on BizObj.BizModelId = BizModel.BizModelId
where BizObj.BizObjName = @ObjectName
and BizModel.BizModelName = @ModelName
and BizObj.IsActive = 1
union all
Select 2, 
1,
BizObj.BizObjId, 
BizObj.BizObjName,
BizObj.TableName,
BizObj.FormName,
BizObjElemId,
Columnname,
UDT.DefColumnName,
IsNullAllowed,
IsPrimarykey,
IsForeignkey,
BizObjElem.DefaultType,
BizObjElem.DefValue,
BizObjElem.SpreadColTitle,
IsUpdateAllowed,
SpreadColSeq,
BizObjElem.IsActive,
IsDisplayElem,
upper(CaseType),
upper(Alignment),
BizObjElem.MinLength,
BizObjElem.SpreadColWidthMin,
BizObjElem.SpreadColWidthMax,
BizObjElemPic,
TooltipText,
Prompt,
BizObjElem.MaxLength,
BizObjElem.Description,
SearchObj.SearchObjName,
BizObjElemName,
IsSysGenKey,
SequenceNum,
LKUPWhereClause,
BizObjElem.DecLength,
IsLockNum,
ElementSource,
IsCreateDate,
IsLastUpdateDate,
Format.FormatString as Format
from BizObj join BizObjElem on BizObj.BizObjId = BizObjElem.BizObjId
join UserDefType UDT on UDT.UserDefTypeId = BizObjElem.UserDefTypeId
join BizModel on BizObj.BizModelId = BizModel.BizModelId
left outer join SearchObj on SearchObj.SearchObjId = BizObjElem.LookupObjId
left outer join Format on BizObjElem.FormatId = Format.FormatId
where BizObj.BizObjName = @ObjectName
and BizModel.BizModelName = @ModelName
and BizObj.IsActive = 1
and BizObjElem.IsActive = 1
order by BizObjName, [CPMetaElement!2!SequenceNum]
for xml explicit";

        public MetaModelLoaderSQL()
        {
        }

        /// <summary>
        /// Loads every active relationship of the model at once, not one object's relationships.
        /// Tag 1 rows carry the relationship, and each tag 2 row is one pair of parent and child
        /// field names and column names. A relationship with no field rows still produces its tag 1
        /// element, because only the second part joins RelshipField. Ordering by RelshipId and then
        /// by parent element name, which is null on tag 1 rows, keeps each relationship's fields
        /// directly after it.
        /// </summary>
        public const string RelationshipLoaderSQL = @"
Select 1 as Tag, 
Null as Parent,
Relationship.RelshipId as [CPRelationship!1!ID], 
ParentAlias as [CPRelationship!1!ParentAlias],
ParentObject.BizObjName as [CPRelationship!1!ParentObjectName],
ParentObject.TableName as [CPRelationship!1!ParentTableName],
ChildObject.BizObjName as [CPRelationship!1!ChildObjectName],
ChildObject.TableName as [CPRelationship!1!ChildTableName],
ChildFateOnDelete as [CPRelationship!1!ChildActionOnParentDelete],
RelshipType as [CPRelationship!1!RelationshipType],
null as [CPRelationshipField!2!ParentElementName],
null as [CPRelationshipField!2!ParentColumnName],
null as [CPRelationshipField!2!ChildElementName],
null as [CPRelationshipField!2!ChildColumnName]
from Relship As Relationship 
join BizObj as ChildObject on ChildObject.BizObjId = Relationship.ChildObjId
join BizObj as ParentObject on ParentObject.BizObjId = Relationship.ParentObjId
join BizModel as BizModel on (BizModel.BizModelId = Relationship.BizModelId)
where BizModel.BizModelName = @ModelName
and Relationship.IsActive = 1
union all
Select 2,
1,
Relationship.RelshipId ,
ParentAlias,
ParentObject.BizObjName,
ParentObject.TableName,
ChildObject.BizObjName,
ChildObject.TableName,
ChildFateOnDelete,
RelshipType,
ParentElement.BizObjElemName,
ParentElement.ColumnName,
ChildElement.BizObjElemName,
ChildElement.ColumnName
from Relship As Relationship 
join BizObj as ChildObject on ChildObject.BizObjId = Relationship.ChildObjId
join BizObj as ParentObject on ParentObject.BizObjId = Relationship.ParentObjId
join RelshipField as RelationshipField on (Relationship.RelshipId = RelationshipField.RelshipId)
join BizObjElem as ParentElement on (RelationshipField.ParentObjElemId = ParentElement.BizObjElemId)
join BizObjElem as ChildElement on (RelationshipField.ChildObjElemId = ChildElement.BizObjElemId)
join BizModel as BizModel on (BizModel.BizModelId = Relationship.BizModelId)
where BizModel.BizModelName = @ModelName
and Relationship.IsActive = 1
order by Relationship.RelshipId, [CPRelationshipField!2!ParentElementName]
for xml explicit
";

        /// <summary>
        /// DISTINCT turns the join, which repeats a type once for each of its lookup rows, into one
        /// CPStaticLookup row for each type. Only the second part drops codes that are null, so a
        /// type whose lookup rows all have null codes yields an element with no LookupRow children.
        /// Ordering by type ID then Sequence places each type row, whose Sequence is null, before
        /// its rows in sequence order.
        /// </summary>
        public const string UDTLookupLoaderSQL = @"select distinct
 1 as Tag,
null as parent,
UDT.UserDefTypeId as [CPStaticLookup!1!ID],
UDT.DefColumnName as [CPStaticLookup!1!UDTName],
null as [LookupRow!2!Sequence],
null as [LookupRow!2!Code],
null as [LookupRow!2!Description]
from UserDefType UDT
join UDTLookup on UDTLookup.UserDefTypeId = UDT.UserDefTypeId
join BizModel on BizModel.BizModelId = UDT.BizModelId
where BizModel.BizModelName = @ModelName
--and UDTLookup.Code is not null
union all
select
2,
1,
UDTLookup.UserDefTypeId,
UDT.DefColumnName,
UDTLookup.SeqNo,
UDTLookup.Code,
UDTLookup.Description
from UDTLookup
join UserDefType UDT on UDT.UserDefTypeId = UDTLookup.UserDefTypeId
join BizModel on BizModel.BizModelId = UDT.BizModelId
where BizModel.BizModelName = @ModelName
and UDTLookup.Code is not null
order by [CPStaticLookup!1!ID], [LookupRow!2!Sequence]
for xml explicit";

        /// <summary>
        /// A single tag with no child level gives a flat list of CPUDT elements, so no ordering is
        /// needed. The inner join to DataType drops any type whose DataTypeCode has no DataType
        /// row.
        /// </summary>
        public const string UDTLoaderSQL = @"select 
		1 as Tag,
		Null as Parent,
		CPUDT.UserDefTypeId as [CPUDT!1!ID],
		CPUDT.DefColumnName as [CPUDT!1!Name],
		CPUDT.Description as [CPUDT!1!Description],
		CPUDT.UserDefTypePic as [CPUDT!1!Picture],
		CPUDT.DataTypeCode as [CPUDT!1!DBMSTypeCode],
		CPUDT.MinLength as [CPUDT!1!MinLength],
		CPUDT.MaxLength as [CPUDT!1!MaxLength],
		CPUDT.SpreadColWidthMin as [CPUDT!1!MinSpreadColWidth],
		CPUDT.SpreadColWidthMax as [CPUDT!1!MaxSpreadColWidth],
		CPUDT.SpreadColTitle as [CPUDT!1!SpreadColTitle],
		CPUDT.DefValue as [CPUDT!1!InitialValue],
		DataType.CSDataType as [CPUDT!1!DataType]
		from UserDefType CPUDT 
		join Datatype on DataType.DataTypeCode = CPUDT.DataTypeCode
		join BizModel on BizModel.BizModelId = CPUDT.BizModelId
		where BizModelName = @ModelName
		for xml explicit";

        /// <summary>
        /// Builds a CPMetaQueryObject with FilterElements (tag 2) holding INPUT elements (tag 3)
        /// and ResultElements (tag 4) holding Output elements (tag 5). Filters carry SequenceNum
        /// while results carry SpreadColSeq as Sequence. UNION, not UNION ALL, removes duplicate
        /// rows. The order by on ID then Tag puts each container before its elements, which are
        /// then sorted by Sequence.
        /// </summary>
        public const string MetaQueryLoaderSql = @"Select Tag = 1, Parent = NULL,
		[CPMetaQueryObject!1!ID] = SO.SearchObjId , [CPMetaQueryObject!1!Name] = SO.SearchObjName ,
		[CPMetaQueryObject!1!BaseObject]= b.BizObjName ,[CPMetaQueryObject!1!DefWhereClause]= SO.DefWhereClause,

		null [FilterElements!2],
		null [CPMetaQueryElement!3!ObjectName],null [CPMetaQueryElement!3!BaseElementName],
		null [CPMetaQueryElement!3!Path], null [CPMetaQueryElement!3!Sequence],
		null [CPMetaQueryElement!3!IsHidden], null [CPMetaQueryElement!3!IsValidationType],
	
		null [ResultElements!4],
		null [CPMetaQueryElement!5!ObjectName], null [CPMetaQueryElement!5!BaseElementName],
		null [CPMetaQueryElement!5!Path], null [CPMetaQueryElement!5!Sequence],
		null [CPMetaQueryElement!5!IsHidden],null [CPMetaQueryElement!5!IsValidationType]

From SearchObj SO,  bizObj b, bizModel
Where SO.PrimaryBizObjId = b.BizObjId and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION
Select 2, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName AND SO.SearchObjType = @SearchObjType

UNION

Select 3, 2,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SequenceNum,
	IsHidden,IsValidationType,
	NULL,
	null, null, null, null, null,null
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'INPUT'
and SO.SearchObjName = @QueryObjName
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
AND SO.SearchObjType = @SearchObjType


UNION

Select 4, 1,
	SO.SearchObjid, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	null, null, null, null, null,null
From SearchObj SO, BizModel where SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType


UNION

Select 5, 4,
	S.SearchObjId, NULL, NULL,null,
	NULL,
	null, null, null, null, null,null,
	NULL,
	B.bizobjname, bizobjelemname,
	AccessPath, S.SpreadColSeq,
	IsHidden,IsValidationType
from bizobjelem E, bizobj B, SearchObjElem S, SearchObj SO, BizModel
where B.bizobjid = E.bizobjid
And S.BizObjElemId = E.bizobjElemId
And SO.SearchObjId = S.SearchObjId
And SearchElemType = 'Output'
and SO.BizModelId = BizModel.BizModelId and BizModel.BizModelName = @ModelName
and SO.SearchObjName = @QueryObjName
AND SO.SearchObjType = @SearchObjType

order by [CPMetaQueryObject!1!ID], Tag, [CPMetaQueryElement!3!Sequence], [CPMetaQueryElement!5!Sequence]
For xml explicit";
    }
}
