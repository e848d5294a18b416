/*
 * Turns REST operations into test-case documents, one per operation. For each operation, item data
 * is built from the API set's shared connection together with the operation's method, resource,
 * layouts and parameters. configPath is stored as the regression directory, and the data is
 * wrapped in a new test document from RestTestDocumentPersister. The document is then saved in the
 * project's test-cases folder under a unique name and added to the project.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI;

public class TestCaseDocumentGenerator
{
    private readonly RestApiSet _ApiSet;

    public TestCaseDocumentGenerator(RestApiSet apiSet)
    {
        _ApiSet = apiSet;
    }

    /// <summary>
    /// Runs in sequence, so an exception on one operation stops the later ones, and files already
    /// saved stay in the project.
    /// </summary>
    public void Generate(IEnumerable<RestOperation> operations, string configPath)
    {
        foreach (var op in operations)
        {
            Generate(op, configPath);
        }
    }

    public void Generate(RestOperation operation, string configPath)
    {
        var itemData = BuildItemData(operation);

        itemData.RegressionDirectory = new FilePath(configPath);
        
        BuildAndSaveDocument(itemData, configPath);
    }
    
    private void BuildAndSaveDocument(DataflowItemDataRestOpenApi itemData, string configPath)
    {
        var testCase = BuildDocument(itemData);
        SaveDocument(testCase);
    }

    private TestCaseDocumentRestApi BuildDocument(DataflowItemDataRestOpenApi itemData)
    {
        var document = new RestTestDocumentPersister().CreateInstance();
        document.ItemData = itemData;

        return document;
    }

    private void SaveDocument(TestCaseDocumentRestApi document)
    {
        var projectPath = JaldaLinContext.Client.ProjectController.CurrentProjectPath;
        
        // The test-cases folder sits beside the current project file, and its folder name is the
        // description of Folders.TestCases.
        var rootPath = FilePath.GetDirectoryName(projectPath, true);
        rootPath = FilePath.Combine(rootPath, Folders.TestCases.GetDescription());
        
        var docPath = FilePath.GetUniqueFileName(rootPath, document.ItemData.Name, FileType.Test);
        
        // The folder is added to the project only when it is missing, before the file is saved
        // into it and registered under it.
        if (JaldaLinContext.Client.ProjectController.FolderExists(rootPath) == false)
        {
            JaldaLinContext.Client.ProjectController.AddFolder(Folders.TestCases.GetDescription());    
        }

        document.Name = FilePath.Combine(rootPath, docPath);
        
        document.Save(document.Name);

        JaldaLinContext.Client.ProjectController.AddFile(document.Name, Folders.TestCases.GetDescription());
    }

    private DataflowItemDataRestOpenApi BuildItemData(RestOperation operation)
    {
        var itemData = new DataflowItemDataRestOpenApi();
        // Example: shared connection "Orders" and method "Post" give the name "Orders_Post", which
        // is also the base for the unique file name.
        itemData.Name = _ApiSet.ApiSharedConnection + "_" + operation.Method;
        itemData.SharedConnectionName = _ApiSet.ApiSharedConnection;
        itemData.IsReadOnlyMode = false;
        // Sharing is switched on only when a shared connection name is present.
        itemData.SharingConnection = !string.IsNullOrEmpty(itemData.SharedConnectionName);
        // A method that cannot be parsed falls back to Get.
        itemData.RestMethod = EnumProcessor.ParseOrDefault(operation.Method, RestMethod.Get);
        itemData.Resource = operation.ResourcePath;
        itemData.RestApiResponses = operation.Responses;
        itemData.RequestLayout = new LayoutConverter().CreateRestLayout(operation.RequestMeta);
        itemData.RequestFormat = operation.RequestFormat;
        itemData.ResponseHeaders = operation.ResponseHeaders;
        itemData.NextPageHeader = operation.NextPageHeader;
        itemData.InputText = operation.InputText;
        itemData.GraphQLQuery = operation.GraphQLQuery;
        itemData.ResponseText = operation.ResponseText;
        // Only header, path and query parameters are copied; parameters of any other location type
        // are left out.
        itemData.RestParameters = new RestParameterPropertiesList(operation.RestParameterPropertiesList.Where(x => 
            (x.ParameterType == RestParameterLocationType.Header || 
             x.ParameterType == RestParameterLocationType.Path ||
             x.ParameterType == RestParameterLocationType.Query)).ToList());
        
        return itemData;
    }


}
