/*
 * Collects the distinct parameter values used by flow and transfer documents and writes
 * replacement values back. It reads either every file listed in a project or one open flow
 * document. BuildDistinctList reads the parameters of each file and feeds them into the shared
 * Parameters collection. ApplyNewValues and ApplyDistinct walk the same files or document again
 * and copy each entry's NewValue onto parameters whose current value matches. Transfer files take
 * part only through their database connection infos. Flow files go through
 * FlowDocumentParameterInfo, whose Update must run after values are set and before the document is
 * saved.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Versioning;

namespace Selmerel.Transfer;

/*A sparsely nested class  considered for:
 * Allow user to replace all distinct parameters in a project having a system.parameters wizard
 */
public class DistinctParameterInfoReplace
{
    /// <summary>
    /// Shared by every BuildDistinctList call on the instance and never cleared, so a later call
    /// returns what earlier calls added as well.
    /// </summary>
    readonly ParamByType Parameters = [];
    
    public ActionParameterInfo BuildDistinctList(string projectFilePath)
    {

        var files = GetProjectFiles(projectFilePath);

        foreach (var projectFile in files)
        {
            // Files of any other type are ignored. A file that fails to load stops the whole build
            // with the TransferException raised by GetParameters.
            if (IsFlowFile(projectFile) || IsXferFile(projectFile))
            {
                var documentParameters = GetParameters(projectFile);
                AddToDistinct(documentParameters);
            }
        }
      
        return Parameters.GetList();
    }

    public ActionParameterInfo BuildDistinctList(FlowDocument document)
    {
        var objParams = new FlowDocumentParameterInfo(document, false, true);
        var documentParams = objParams.Parameters;
        AddToDistinct(documentParams);

        return Parameters.GetList();
    }
    
    /// <summary>
    /// Builds the same list as BuildDistinctList and then lets ConsolidateDirectories merge
    /// directory entries. ParametersAndCurrentValueMatch later lets a consolidated directory entry
    /// match any file path that shares a root with it.
    /// </summary>
    public ActionParameterInfo BuildDistinctListConsolidated(FlowDocument document)
    {
        var distinctParams = BuildDistinctList(document);

        return distinctParams.ConsolidateDirectories();
    }

    private void AddToDistinct(ParameterInfoList documentParams)
    {
        foreach (ParameterInfoBase param in documentParams)
        {
            Parameters.Add(param);
        }
    }

    private ParameterInfoList GetParameters(string filePath)
    {
        // Any failure, whether in loading or in reading infos, is rethrown wrapped in a
        // TransferException.
        try
        {
            if (IsFlowFile(filePath))
            {
                // Flow files return their parameters directly; any other file that reaches this
                // point is treated as a transfer file.
                var flowDocument = FlowDocument.Load(filePath);
                var flowDocumentParameters = new FlowDocumentParameterInfo(flowDocument, false, true);
                
                return flowDocumentParameters.Parameters;
            }

            var objList = new ParameterInfoList();

            var tp = new TransferPersister();
            var xferDoc = tp.LoadXmlFromFile(filePath);
            var databaseInfos = xferDoc.GetDbInfos();

            // Each database info of a transfer document becomes its own ParameterInfoDbInfo whose
            // current value is that info, so a document with two connections yields two entries.
            foreach (var dbInfo in databaseInfos)
            {
                var piDbInfo = new ParameterInfoDbInfo
                {
                    Name = "COnnection"
                };
                piDbInfo.SetCurrentValue(dbInfo);

                objList.Add(piDbInfo);
            }
            
            return objList;
        }
        catch(Exception exp) { throw new TransferException(exp); }
    }

    private bool IsFlowFile(string filePath)
    {
        var fileType = filePath.GetFileType();

        return fileType is FileType.DTF or FileType.FSD or FileType.FSM or FileType.Dms
            or FileType.Deps or FileType.DFL or FileType.DFM or FileType.DataModelSchema
            or FileType.DataModelMapping;
    }

    private bool IsXferFile(string filePath)
    {
        var fileType = filePath.GetFileType();

        return fileType is FileType.Xfer;
    }

    private IEnumerable<string> GetProjectFiles(string projectFilePath)
    {
        var project = new ProjectPersister().LoadXmlFromFile(projectFilePath);
        
        return project.GetFilePaths(null);
    }
    
    /// <summary>
    /// Rewrites every flow and transfer file of the project on disk. For transfer files only
    /// distinctList[0] is used: its current DatabaseInfo is mapped to its NewValue and replaced in
    /// the document.
    /// </summary>
    public void ApplyNewValues(string projectFilePath, ParameterInfoList distinctList)
    {
        var files = GetProjectFiles(projectFilePath);

        foreach (string projectFile in files)
        {
            if (IsXferFile(projectFile))
            {
                // We will only have one in a project file
                var oldDb = distinctList[0].GetCurrentValue() as DatabaseInfo;
                // Checked before loading, so the transfer file is left untouched when the first
                // entry has no DatabaseInfo or no replacement value.
                if (oldDb == null || distinctList[0].NewValue == null) continue;

                TransferSetting xfer = new TransferPersister().LoadXmlFromFile(projectFile);
                var dbInfoMap = new DatabaseInfoMap(oldDb, (DatabaseInfo)distinctList[0].NewValue);
                var mapCollection = new DatabaseInfoMapCollection { dbInfoMap};

                xfer.ReplaceDbInfos(mapCollection);
                
                new TransferPersister().SaveXmlToFile(xfer, projectFile);
            }

            // Not an else-if, so both checks run for each file, though a path's type can satisfy
            // only one of them.
            if (IsFlowFile(projectFile))
            {
                var flowDocument = FlowDocument.Load(projectFile);
                var flowDocumentParameters = new FlowDocumentParameterInfo(flowDocument, false, true);
                // Order matters: values are set on the parameter wrapper, Update pushes them into
                // the document, and only then is the file saved.
                ApplyDistinct(flowDocumentParameters, distinctList, flowDocument);
                flowDocumentParameters.Update();
                flowDocument.Save(projectFile, null);
            }

        }
    }

    /// <summary>
    /// In-memory counterpart of the flow branch of ApplyNewValues; it does not save the document.
    /// </summary>
    public void ApplyDistinct(FlowDocument document, ParameterInfoList distinctList)
    {
        var flowDocumentParameters = new FlowDocumentParameterInfo(document, false, true);
        ApplyDistinct(flowDocumentParameters, distinctList, document);
        flowDocumentParameters.Update();
    }
    
    private void ApplyDistinct(FlowDocumentParameterInfo fdpi, ParameterInfoList distinctList,
        FlowDocument document)
    {
        foreach (ParameterInfoBase pibDistinct in distinctList)
        {
            // Entries left without a new value are skipped entirely.
            if (pibDistinct.NewValue == null) continue;

            // A DbConnectInfo entry also replaces a data model document's own DbInfo, but only
            // when its current value equals that DbInfo.
            if (pibDistinct.Name == "DbConnectInfo")
            {
                if (document is DataModelDocument dataModelDocument)
                {
                    if (pibDistinct.CurrentValueEquals(dataModelDocument.DbInfo))
                    {
                        dataModelDocument.DbInfo = pibDistinct.NewValue as DatabaseInfo;
                    }
                }
            }
            
            // Every parameter of every action is tested, so one distinct entry can update many
            // parameters across actions.
            foreach (ActionParameterInfo info in fdpi.ActionParameters)
            {
                foreach (ParameterInfoBase pibDocument in info.Parameters)
                {
                    if (ParametersAndCurrentValueMatch(pibDocument, pibDistinct))
                    {
                        pibDocument.SetCurrentValueFromDistinct(pibDistinct);
                    }
                }
            }
        }
    }

    private bool ParametersAndCurrentValueMatch(ParameterInfoBase documentPib, ParameterInfoBase distinctPib)
    {
        if (documentPib == null || distinctPib == null)
        {
            return false;
        }

        // Exact type test, so subclasses of ParameterInfoFilePath fall through to the generic
        // comparison at the end.
        if (documentPib.GetType() == typeof(ParameterInfoFilePath))
        {
            object value = distinctPib.GetCurrentValue();

            if (value == null)
            {
                return false;
            }

            if (documentPib.GetCurrentValueStringForDistinct() == null)
            {
                return false;
            }

            // A file path matches when its distinct string equals the text of the distinct entry's
            // current value.
            if (documentPib.GetCurrentValueStringForDistinct() == value.ToString())
            {
                return true;
            }

            // A consolidated directory entry matches any file path that shares a non-blank common
            // root directory with the directory value.
            if (distinctPib is ParameterInfoDirectoryPath distinctDirectory && distinctDirectory.IsConsolidated)
            {
                return !string.IsNullOrWhiteSpace(FilePath.GetCommonRootDirectory(documentPib.CurrentValueStr, value.ToString()));
            }
        }

        // Otherwise both entries must have the same exact runtime type, and the document entry
        // must report its current value as equal to the distinct one's.
        return ((documentPib.GetType() == distinctPib.GetType())
                && (documentPib.CurrentValueEquals(distinctPib.GetCurrentValue())));
    }
}
