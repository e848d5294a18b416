/*
 * Holds one action's named parameter descriptors, each wrapping a current value (file path,
 * directory, database, web, FTP, AS2, REST, email or single value) and an optional new value.
 * Constructors and the Add methods fill the list, and new values are then set by name. The GetNew
 * readers return those new values and write a trace message through TraceListener, while
 * UpdateParameters pushes modified values onto an object's properties. Meta lazily builds and
 * caches a MetaObject describing the parameters. ConsolidateDirectories returns a second instance
 * in which directory parameters that share a common root are merged into one.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class ActionParameterInfo : NamedBase
    {
        /// <summary>
        /// XmlIgnore keeps the trace sink out of XML serialization; it starts as TraceWriter.Null
        /// rather than null, so AddTrace can call Write before any listener is assigned.
        /// </summary>
        [XmlIgnore]
        public TraceWriter TraceListener = TraceWriter.Null;

        /// <summary>
        /// Get-only and created once; constructors and Add methods append to it, and SetNewValue
        /// and the GetNew readers look entries up by parameter name.
        /// </summary>
        public ParameterInfoList Parameters { get; } = new ParameterInfoList();

        /// <summary>
        /// Cache for Meta, filled on first read and not cleared here, so parameters added after
        /// that read do not show up in Meta.
        /// </summary>
        private MetaObject _Meta;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; ConsolidateDirectories also uses
        /// it to build its result.
        /// </summary>
        public ActionParameterInfo() { }
        /// <summary>
        /// Creates an action with one path parameter named item: a directory parameter when
        /// isDirectory is true, otherwise a file path with General usage.
        /// </summary>
        public ActionParameterInfo(string name, string item, string filePath, bool isDirectory = false)
        {
            Name = name;

            if (isDirectory)
                AddDirectoryPath(item, filePath);
            else
                AddFilePath(item, filePath, FileUsage.General);
        }

        /// <summary>
        /// Seeds Parameters from itemData's type via ParameterPropertyInfo.GetParameters, then
        /// overlays new values kept in legacy parameter info under the same action name.
        /// </summary>
        public ActionParameterInfo(ISupportsParameters2 itemData)
        {
            Name = itemData.Name;
            
            Parameters.AddRange(ParameterPropertyInfo.GetParameters(itemData.GetType() ,null));

            // itemCast is only assigned when the pattern matches; the || short-circuit means
            // ParameterInfo is read only for items that implement the legacy interface.
            if (itemData is not IHasLegacyParameterForCompatibility itemCast || itemCast.ParameterInfo == null)
                return;
            var actionParams = itemCast.ParameterInfo.ActionParameters;
            ActionParameterInfo actionParameterInfo;
            // The legacy collection is keyed by the item's name; with no entry for it the freshly
            // built parameters keep no new values.
            if (!actionParams.TryGet(itemData.Name, out actionParameterInfo))
                return;

            foreach (var parameter in actionParameterInfo.Parameters)
            {
                // Legacy entries whose names no longer match a current parameter are dropped
                // rather than added.
                if (Parameters.Contains(parameter.Name))
                {
                    Parameters[parameter.Name].NewValue = parameter.NewValue;
                }
            }
        }

        /// <summary>
        /// Builds a single file-iterator parameter holding the path, filter and iteration flag
        /// together in one FileInfoWithIteratorOption.
        /// </summary>
        public ActionParameterInfo(string name, string item, string filePath, string fileFilter, bool isIterator)
        {
            Name = name;

            AddFileIteratorPath(name, filePath, isIterator, fileFilter);

        }

        public ActionParameterInfo(string name, string item, DatabaseInfo dbInfo)
        {
            Name = name;

            // The IsNoSql flag on dbInfo alone decides whether a NoSql or a SQL database parameter
            // is created under the name item.
            if (dbInfo.IsNoSql)
            {
                AddNoSqlInfo(item, dbInfo);
            }
            else
            {

                AddDbInfo(item, dbInfo);
            }

        }

        /// <summary>
        /// This and the next two constructors each wrap one connection object in a single parameter
        /// named item.
        /// </summary>
        public ActionParameterInfo(string name, string item, WebConnectInfo webInfo)
        {
            Name = name;

            AddWebInfo(item, webInfo);
        }

        public ActionParameterInfo(string name, string item, AS2ConnectInfo as2Info)
        {
            Name = name;

            AddAS2Info(item, as2Info);
        }

        public ActionParameterInfo(string name, string item, FtpConnectInfo ftpInfo)
        {
            Name = name;

            AddFtpInfo(item, ftpInfo);
        }

        /// <summary>
        /// Writes each modified parameter back onto obj through its PropertyInfo. Parameters
        /// without a PropertyInfo, or whose new value is null, are skipped, so a null can never
        /// overwrite a property here.
        /// </summary>
        public void UpdateParameters(object obj)
        {
            ModifiedParameters.ForEach(item =>
            {

                var x = item.NewValue;
                if (x == null)
                    return;
                item.PropertyInfo?.SetValue(obj, x);
            });
        }

        /// <summary>
        /// True when any parameter is a file path with iteration option, as created by the iterator
        /// constructor.
        /// </summary>
        internal bool HasIterator => Parameters.Any(pib => pib is ParameterInfoFilePathWithIterationOption);
        public bool IsExternalParam { get; set; }

        public IEnumerable<ParameterInfoSingleValue> SingleValueParameters
        {
            get
            {
                return Parameters.OfType<ParameterInfoSingleValue>();
            }
        }

        /// <summary>
        /// Deferred LINQ: the sort by Name runs again on every enumeration, so it reflects the list
        /// as it is at that moment.
        /// </summary>
        public IEnumerable<ParameterInfoBase> OrderedParameters
        {
            get
            {
                return Parameters.OrderBy(item => item.Name);
            }
        }
        public IEnumerable<ParameterInfoBase> OrderedSingleValueParameters 
        { 
            get
            {
                return Parameters.OfType<ParameterInfoSingleValue>().OrderBy(item => item.Name);
            }
        }

        /// <summary>
        /// A parameter counts as modified only when NewValue is non-null and
        /// AreCurrentAndNewValueSame reports a difference; the query is re-evaluated on each
        /// enumeration, and XmlIgnore keeps this derived view out of serialization.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<ParameterInfoBase> ModifiedParameters
        {

            get
            {
                return Parameters.Where(pib => pib.NewValue != null && !pib.AreCurrentAndNewValueSame());
            }
        }

        /// <summary>
        /// Connection-type parameters become referenced meta objects built from their current
        /// value, and all others become plain elements. Example: a DbInfo parameter "Source" and a
        /// single value "Count" yield one Referenced entry from
        /// BuildParameterInfoMetaObject("Source") and one element named "Count".
        /// </summary>
        public MetaObject Meta
        {
            get
            {
                if (_Meta != null)
                    return _Meta;
                var actionMeta = new MetaObject(Name);
                foreach (ParameterInfoBase pib in Parameters)
                {
                    switch (pib.DataType)
                    {
                        case DataType.DbInfo:
                            // Relies on a DbInfo-typed parameter being a ParameterInfoDbInfo
                            // holding a DatabaseInfo; any other combination throws
                            // InvalidCastException.
                            actionMeta.Referenced.Add(((DatabaseInfo)(((ParameterInfoDbInfo)pib).GetCurrentValue()))
                                .BuildParameterInfoMetaObject(pib.Name));
                            break;
                        
                        case DataType.WebInfo:
                            // Web parameters use a static builder that takes only the name, so
                            // their current value is not read here.
                            actionMeta.Referenced.Add(WebConnectInfo
                                .BuildWebConnectInfoParameterMetaObject(pib.Name));
                            break;

                        case DataType.FtpInfo:
                            actionMeta.Referenced.Add(((FtpConnectInfo)((ParameterInfoFtpConnectInfo)pib).GetCurrentValue())
                                .BuildFtpConnectInfoParameterMetaObject(pib.Name));
                            break;
                        
                        case DataType.RestApiInfo:
                            actionMeta.Referenced.Add(((RestApiConnectInfo)((ParameterRestApiConnectInfo)pib).GetCurrentValue())
                                .BuildRestApiConnectInfoParameterMetaObject(pib.Name));
                            break;
                        
                        case DataType.AS2Info:
                            actionMeta.Referenced.Add(((AS2ConnectInfo)((ParameterInfoAS2ConnectInfo)pib).GetCurrentValue())
                                .BuildAS2ConnectInfoParameterMetaObject(pib.Name));
                            break;

                        // NoSql, file, directory, email and single-value parameters, and any other
                        // data type, fall through to a plain MetaElement.
                        default:
                            AddParameter(actionMeta, pib);
                            break;
                    }                   
                }
                // Stored only after the loop completes, so an exception in a builder leaves the
                // cache empty and the next read retries.
                _Meta = actionMeta;
                return actionMeta;
            }
        }


        /// <summary>
        /// Copies parameters by reference into a new instance, keeping their order. Each directory
        /// parameter is either added or merged into the first already-kept directory it shares a
        /// non-blank common root with; that kept parameter is marked IsConsolidated and its current
        /// value becomes the root. Example: "C:\Data\In" then "C:\Data\Out" keep only the first,
        /// whose value becomes whatever FilePath.GetCommonRootDirectory returns for the pair.
        /// Because objects are shared, that change is also visible through this instance's
        /// Parameters.
        /// </summary>
        public ActionParameterInfo ConsolidateDirectories()
        {
            var result = new ActionParameterInfo { Name = Strings.DistinctParameterAndConsolidated };

            foreach (var item in Parameters)
            {
                if (item is ParameterInfoDirectoryPath dirPathParam)
                {
                    var existingDirPath = GetExistingParent(result.Parameters, dirPathParam, out var commonDir);
                    if (existingDirPath == null)
                    {
                        result.Parameters.Add(dirPathParam);
                    }
                    else
                    {
                        existingDirPath.IsConsolidated = true;
                        existingDirPath.SetCurrentValue(commonDir);
                    }

                    // Skips the generic add below, so a merged directory parameter and its name
                    // are left out of the result.
                    continue;
                }

                result.Parameters.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Returns the first kept directory parameter with which dirPathParam has a non-blank
        /// common root, and sets commonDir to that root. Parameters with a null current string are
        /// never compared.
        /// </summary>
        private ParameterInfoDirectoryPath GetExistingParent(ParameterInfoList existingParameters,
            ParameterInfoDirectoryPath dirPathParam, out string commonDir)
        {
            foreach (var existingParam in existingParameters.OfType<ParameterInfoDirectoryPath>())
            {
                if (dirPathParam.CurrentValueStr != null && existingParam.CurrentValueStr != null)
                {
                    commonDir = GetCommonRootDirectory(existingParam, dirPathParam);
                    if (!string.IsNullOrWhiteSpace(commonDir))
                    {
                        return existingParam;
                    }
                }                
            }

            // Reached when no match was found, so commonDir is reset to null even if a blank root
            // was computed in the loop.
            commonDir = null;
            return null;
        }

        private string GetCommonRootDirectory(ParameterInfoDirectoryPath existingParam, ParameterInfoDirectoryPath dirPathParam)
        {
            return FilePath.GetCommonRootDirectory(existingParam.CurrentValueStr, dirPathParam.CurrentValueStr);
        }

        /// <summary>
        /// Names not present in Parameters are ignored without error.
        /// </summary>
        internal void SetNewValue(string parameterName, object value)
        {
            if (Parameters.Contains(parameterName))
            {
                Parameters[parameterName].NewValue = value;
            }
        }
        /// <summary>
        /// Null values produce no trace. Otherwise the localized message is formatted with the
        /// action name, the parameter name and the value, and tagged as an UpdateProperty event.
        /// </summary>
        public void AddTrace(string parameterName, object value)
        {
            if (value == null)
                return;

            var traceMsg = string.Format(Messages.ParameterP0Applied_NewValueP1.Text, Name, parameterName, value);
            TraceListener.Write(new TraceItem(traceMsg) { ActionName = Name, TraceEvent = TraceEvent.UpdateProperty });
        }

        /// <summary>
        /// usage and isWebPath are stored on the parameter; the path becomes its current value, and
        /// its new value is left unset.
        /// </summary>
        public void AddFilePath(string name, string filePath, FileUsage usage = FileUsage.General, bool isWebPath = false)
        {
            var parameter = new ParameterInfoFilePath { Name = name, FileUsage = usage, IsWebPath = isWebPath };
            parameter.SetCurrentValue(filePath);

            Parameters.Add(parameter);
        }

        private void AddFileIteratorPath(string name, string filePath, bool isIterator, string fileFilter)
        {
            var parameter = new ParameterInfoFilePathWithIterationOption { Name = name };

            var fileConfig = new FileInfoWithIteratorOption { Path = filePath, FileFilter = fileFilter, IsIterator = isIterator };
            parameter.SetCurrentValue(fileConfig);

            Parameters.Add(parameter);
        }


        public void AddDirectoryPath(string name, string path, bool isWebPath = false)
        {
            var parameter = new ParameterInfoDirectoryPath { Name = name };
            parameter.SetCurrentValue(path);

            Parameters.Add(parameter);
        }

        /// <summary>
        /// The cast throws when the named parameter is not a file path parameter. A null new value
        /// returns null and writes no trace.
        /// </summary>
        public string GetNewFilePath(string name)
        {
            var parameter = (ParameterInfoFilePath)Parameters[name];
            var value = parameter.NewValue?.ToString();
            AddTrace(name, value);
            return value;
        }

        public string GetNewDirectoryPath(string name)
        {
            var parameter = (ParameterInfoDirectoryPath)Parameters[name];
            var value = parameter.NewValue?.ToString();
            AddTrace(name, value);
            return value;
        }

        /// <summary>
        /// Works for any parameter type, returning the new value's ToString() result, or null when
        /// no new value is set.
        /// </summary>
        public string GetNewValueStr(string name)
        {
            var parameter = Parameters[name];
            var value = parameter.NewValue?.ToString();
            AddTrace(name, value);
            return value;
        }
        public void AddDbInfo(string name, DatabaseInfo dbInfo)
        {
            var parameter = new ParameterInfoDbInfo { Name = name };
            parameter.SetCurrentValue(dbInfo);

            Parameters.Add(parameter);
        }
        public void AddNoSqlInfo(string name, DatabaseInfo dbInfo)
        {
            var parameter = new ParameterInfoNoSqlInfo { Name = name };
            parameter.SetCurrentValue(dbInfo);

            Parameters.Add(parameter);
        }

        /// <summary>
        /// Returns null when no new value is set. Otherwise it returns a new DatabaseInfo built
        /// from the stored one with TableInfo set to null, and that new object is what gets traced.
        /// </summary>
        public DatabaseInfo GetNewDbInfo(string name)
        {
            var dbInfo = (DatabaseInfo)Parameters[name].NewValue;
            if (dbInfo == null)
                return null;
            var parameter = new DatabaseInfo(dbInfo) { TableInfo = null };
            AddTrace(name, parameter);

            return parameter;
        }



        public void AddWebInfo(string name, WebConnectInfo webInfo)
        {
            var parameter = new ParameterInfoWebConnectInfo { Name = name };
            parameter.SetCurrentValue(webInfo);

            Parameters.Add(parameter);
        }

        public void AddAS2Info(string name, AS2ConnectInfo as2Info)
        {
            var parameter = new ParameterInfoAS2ConnectInfo { Name = name };
            parameter.SetCurrentValue(as2Info);

            Parameters.Add(parameter);
        }

        public void AddFtpInfo(string name, FtpConnectInfo ftpInfo)
        {
            var parameter = new ParameterInfoFtpConnectInfo { Name = name };
            parameter.SetCurrentValue(ftpInfo);

            Parameters.Add(parameter);
        }
        /// <summary>
        /// DataType defaults to String; the value becomes the current value and is shown as the
        /// Description in Meta.
        /// </summary>
        public void AddSingleValue(string name, object value, DataType dataType = DataType.String)
        {
            var parameter = new ParameterInfoSingleValue(name, dataType);
            parameter.SetCurrentValue(value);
            Parameters.Add(parameter);
        }

        /// <summary>
        /// Casts the stored new value directly; an unset value returns null and, through AddTrace,
        /// writes no trace.
        /// </summary>
        public WebConnectInfo GetNewWebInfo(string name)
        {
            var dbInfo = (WebConnectInfo)Parameters[name].NewValue;
            AddTrace(name, dbInfo);

            return dbInfo;
        }
        public AS2ConnectInfo GetNewAS2Info(string name)
        {
            var as2Connect = (AS2ConnectInfo)Parameters[name].NewValue;
            AddTrace(name, as2Connect);

            return as2Connect;
        }
        public FtpConnectInfo GetNewFtpInfo(string name)
        {
            var ftpInfo = (FtpConnectInfo)Parameters[name].NewValue;
            AddTrace(name, ftpInfo);

            return ftpInfo;
        }



        public void AddRestApiConnectInfo(string name, RestApiConnectInfo apiConnectInfo)
        {
            var parameter = new ParameterRestApiConnectInfo { Name = name };
            parameter.SetCurrentValue(apiConnectInfo);

            Parameters.Add(parameter);
        }

        /// <summary>
        /// Passes the action's Name and the verifier to each parameter in list order.
        /// </summary>
        public void Verify(FlowDocumentVerifier verifier)
        {
            foreach (ParameterInfoBase pib in Parameters)
            {
                pib.Verify(Name, verifier);
            }
        }

        public void AddEmailConnectInfo(string name, EmailConnectInfo emailConnect)
        {
            var parameter = new ParameterEmailConnectInfo { Name = name };
            parameter.SetCurrentValue(emailConnect);

            Parameters.Add(parameter);
        }

        /// <summary>
        /// Tag keeps a reference to the parameter itself, and Description shows its current value
        /// as a string.
        /// </summary>
        private static void AddParameter(MetaObject actionMeta, ParameterInfoBase pib)
        {
            var pibMetaElement = new MetaElement
            {
                Name = pib.Name,
                DataType = pib.DataType,
                Tag = pib,
                Description = pib.CurrentValueStr
            };

            actionMeta.Elements.Add(pibMetaElement);
        }
    }
}
