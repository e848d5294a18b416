/*
 * Gathers the enums of the selected loaded assemblies into a LocEnumList of member names and
 * descriptions. Build picks the assemblies, AddEnums drops enum types whose full name contains any
 * EnumExclusion entry, and GetEnum converts one enum while writing a quoted name/type row per
 * member to a temporary file. The list and the writer are passed down and filled by each step;
 * nothing is cached, so each call rescans.
 */
using System;
using Selmerel.Localization;
using System.IO;
using System.Reflection;
using System.Linq;

namespace Selmerel.Core
{
    public class EnumLocBuilder
    {
        public static LocEnumList Build()
        {
            // GetTempFileName creates a new empty file with a unique name on each call; the writer
            // below overwrites it.
            string testPath = Path.GetTempFileName();
            LocEnumList list = new LocEnumList();
            // Returning inside the using block disposes the writer first, so all rows are flushed
            // and the file closed before the caller gets the list.
            using (StreamWriter outputFile = new StreamWriter(testPath))
            {
                
                // Only assemblies already loaded in this AppDomain are scanned, so the result
                // depends on which assemblies the process has loaded when Build runs.
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    string name = assembly.FullName;
                    // The first test is a substring match on the full assembly name, which
                    // includes version and culture, while the second test compares the simple
                    // assembly name exactly.
                    if (name.Contains("Selmerel") || assembly.GetName().Name == "DataContract")
                    {
                        AddEnums(assembly, list, outputFile);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Appends to the caller's list, so every assembly's enums accumulate in the one list Build
        /// returns.
        /// </summary>
        private static void AddEnums(Assembly assembly, LocEnumList list, StreamWriter outputFile)
        {
            // GetTypes includes non-public and nested types; if any type cannot be loaded it
            // throws ReflectionTypeLoadException, which nothing here catches, so Build fails as a
            // whole.
            foreach (Type enumeration in assembly.GetTypes().Where(item => item.IsEnum))
            {
                // A case-sensitive substring test on the full name: "Localization" drops every
                // enum whose namespace or type path contains that word, and "NativeMethods+" drops
                // enums nested in any NativeMethods class, because nested types have a '+' before
                // their own name.
                if (EnumExclusion.Any(e => enumeration.FullName.Contains(e)))
                {
                    continue;
                }

                LocEnum enm = GetEnum(enumeration, outputFile);
                list.Add(enm);
            }
        }

        private static LocEnum GetEnum(Type enumeration, StreamWriter outputFile)
        {
            LocEnum resource = new LocEnum
            {
                Name = enumeration.FullName,
            };
        
            // For an enum type this returns its named constants: value__ is an instance field, and
            // Enum's static methods are not included without FlattenHierarchy.
            foreach (MemberInfo enumItem in enumeration.GetMembers(BindingFlags.Static | BindingFlags.Public))
            {
                // EnumProcessor tries Enums.TryGetDescForValue, then an EnumDescriptionAttribute,
                // then a camel-case split of the member name.
                var desc = EnumProcessor.GetDescription(enumeration, enumItem.GetMemberValue(null));
                resource.Items.Add(new LocEnumItem()
                {
                    Name = enumItem.Name,
                    Description = desc
                });
                // For member Red of enum Selmerel.Core.Palette the row is
                // "Red","Selmerel.Core.Palette".
                outputFile.WriteLine($"\"{enumItem.Name}\",\"{enumeration.FullName}\"");
            }

            return resource;
        }
        
        
        /// <summary>
        /// Matched by AddEnums as substrings of each enum's full name, case-sensitively, so
        /// "DataType" and "dataType" exclude different enums; one match is enough to skip an enum.
        /// </summary>
        private static readonly string[] EnumExclusion = {
            "BulkInsertConfigCodePage",
            "DataType",
            "dataType",
            "BulkLoadDataFormat",
            "DataProviderType",
            "FileTypes",
            "FSProviderType",
            "DateRangeType",
            "FilterOperator",
            "FtpProtocol",
            "FtpsAllowedSuites",
            "RulesConstants",
            "StatusCode",
            "Salesforce.Ado.Net.fieldType",
            "Selmerel.WindowsControls.NativeMethods+DCX",
            "GroupBy","Http",
            "Localization",
            "Platform",
            "ProjectParamewterType",
            "RestMethod",
            "SecurableResourceType",
            "codePage",
            "ProxyType",
            "HostConnectionUsage",
            "Win32",
            "CoreDbType",
            "NativeMethods+",
            "Selmerel.WindowsControls.CbtHookAction",
            "Selmerel.WindowsControls.LocalWindowsHook+HookCode",
            "Selmerel.Transfer.DDLOperation",
            "Selmerel.Oql.OqlConstants",
            "Selmerel.Query.Operator",
            "Selmerel.Edi.SefTextSetsDictSegmentCompositeElemSubElem",
            "Selmerel.Edi.SefTextSegsDictSegmentCode",
            "Selmerel.Edi.SefTextSetsDictSegmentCompositeElemSubElem",
            "Selmerel.Edi.SefTextSegsDictSegmentElemOrComp",
            "Selmerel.Edi.SefTextSegsDictSegment",
            "Selmerel.Edi.SefTextSetsChangeCode",
            "Selmerel.Edi.SefTextSetsChangeSubelement",
            "Selmerel.Edi.SefTextSetsChangeSegmentElement",
            "Selmerel.Edi.SefTextSetsChangeSegment",
            "Selmerel.Edi.SefTextSetsChangeTransaction",
            "Selmerel.Edi.SefSemRefOperator",
            "Selmerel.Edi.X12AckTransactionSet",
            "Selmerel.Edi.EdiDialects",
            "Selmerel.Transfer.Cobol.CobolParser+SynteticPatterns",
            "Selmerel.WindowsControls.LocalWindowsHook+HookType",
            "Selmerel.Transfer.OlapFunction",
            "Selmerel.Transfer.Metadata.CmPropertyType",
            "Selmerel.Transfer.Cobol.CobolConstants",
            "Selmerel.Transfer.Cobol.DefaultValueType",
            "Selmerel.Transfer.Cobol.CobolUsage",
            "Selmerel.Transfer.Cobol.CobolPictureConstants",
            "Selmerel.Transfer.Dataflow.TreeNodeQueryReturnType",
            "Selmerel.WindowsControls.TanColorTable+KnownColors",
            "Selmerel.Oql.OqlParser+SynteticPatterns",
            "Salesforce.BulkApi.SfJobContentType",
            "Selmerel.Transfer.Dataflow.AuthenticationMode",
            "Selmerel.Oql.DbTableHints",
            "Selmerel.Query.BoolValueType",
            "Selmerel.WindowsControls.EditorType",
            "Selmerel.Versioning.Protocol",
            "Selmerel.Core.RestFormatType",
            "Selmerel.RulesEngine.RulesParser+SynteticPatterns",
            "Selmerel.Edi.SegmentSuffix",
            "Selmerel.Edi.SefSection",
            "Selmerel.Qbe.QbeConstants",
            "Selmerel.WindowsControls.ADGVSortType",
            "Selmerel.Core.ArraySerializer+TypeBytes",
            "Selmerel.Core.SftpAuthType",
            "Selmerel.Core.FtpsSecurityType",
            "Selmerel.Core.TransportSecurityType",
            "Selmerel.Core.EmailProtocol",
            "Selmerel.Core.AggregateMapFunctionType",
            "Selmerel.Core.SqlBinaryOperatorType",
            "Selmerel.Core.SqlJoinType",
            "Selmerel.Transfer.RecordType",
            "Selmerel.Transfer.GridCellControlType",
            "Selmerel.Transfer.Metadata.CmDataStoreType",
            "Selmerel.Transfer.Plugin.ActionParameterType",
            "Selmerel.Sdk.CommandLineRequestType",
            "Selmerel.Edi.EdiFileActionType",
            "Salesforce.BulkApi.ContentType",
            "Salesforce.BulkApi.SfBatchContentType",
            "Selmerel.Transfer.Server.ServerBinding",
            "Selmerel.Core.ObjectFlags",
            "Selmerel.Core.ElementFlags",
            "Selmerel.Core.AuthenticationMethod",
            "Selmerel.Core.S3IntegrityProtectionType",
            "Selmerel.Core.DwaFolders",
            "Selmerel.Core.VirtualizationFolders",
            "Selmerel.Wizards.Utility.Canvas3DStyle",
            "Selmerel.WindowsControls.ImageMode",
            "Selmerel.RulesEngine",
            "Selmerel.WindowsControls.BorderStyles",
            "Selmerel.WindowsControls.CaptionPositions",
            "Selmerel.WindowsControls.RectangleSide",
            "ReportComponentVendorType", 
            "Selmerel.Transfer.LookupOperator", 
            "SefSegmentRequirement",
            "ServiceReference1.ExceptionCode", 
            "ServiceReference1.soapType", 
            "ServiceReference1.fieldType", 
            "ServiceReference1.WebLinkType",
        };

    }
}
