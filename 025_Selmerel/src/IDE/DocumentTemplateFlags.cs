/*
 * Bit flags stored in a 64-bit long that describe what a document template allows and where it
 * appears. Values combine with bitwise OR and are tested with HasFlag or by masking.
 */
using System;

namespace Selmerel.IDE
{
    /// <summary>
    /// Identifies the allowable actions on a document window.
    /// </summary>
    [Flags]
    public enum DocumentTemplateFlags : long
    {
        None=0,
        CanCreateNew = 1,
        CanOpen = 2,
        CanVerify = 4,
        CanDeploy = 8,
        CanRun = 16,
        CanGenerateFlows = 32,
        CanDeployModel = 64,
        /// <summary>
        /// Composite of CanRun (16) and CanDeployModel (64), giving 80; HasFlag(CanRunAtl) is true
        /// only when both bits are set.
        /// </summary>
        CanRunAtl = CanRun | CanDeployModel,
        /// <summary>
        /// From here on the flags use 1L shifts so that positions past bit 30 stay valid long
        /// values; 1 &lt;&lt; 32 on an int wraps back to 1.
        /// </summary>
        ShowInNewDocumentDialog = 1L << 8,
        ShowInAddOrOpenMenu = 1L << 9,
        MenuAction = 1L << 12,
        AllowRename = 1L << 14,
        AllowMove = 1L << 15,
        AllowDelete = 1L << 16,
        AllowCopy = 1L << 17,
        SilentDocument = 1L << 19,
        ProjectItem = 1L << 20,
        NewFileWizard = 1L << 21,
        History = 1L << 22,
        DiagramDesigner = 1L << 23,
        TopLevelDocument = 1L << 25,
        Text = 1L << 26,
        ShowNewInTitle = 1L << 27,
        ShowInToolbar = 1L << 28,
        ShowInProject = 1L << 29,
        ShowInNewFileWindow = 1L << 30,
        /// <summary>
        /// Shifted as a long, bit 31 is the positive value 2147483648 rather than a negative int.
        /// </summary>
        ShowInNewFileToolOnly = 1L << 31,
        ShowInMenu = 1L << 32,
        ShowInAddToProjectMenu = 1L << 33,
        RequreDesigner = 1L << 35,
        RequiresLicense = 1L << 36,
        PromptToOverwriteExistingFile = 1L << 37,
        ProducesMessagesWithDocumentReferences = 1L << 38,
        ProduceVerboseMessages = 1L << 39,
        Processable = 1L << 40,
        OpenOnFileName = 1L << 41,
        OpenDocumentWindow = 1L << 42,
        OfflineAvailable = 1L << 43,
        NewFileName = 1L << 44,
        NewFileDialog = 1L << 45,
        NewDocument = 1L << 46,
        IsNotItemTemplate = 1L << 47,
        IsAdvancedPlatformFile = 1L << 48,
        HideFromSound = 1L << 49,
        Hidden = 1L << 50,
        HelpSystemRelated = 1L << 51,
        HasDataFileName = 1L << 52,
        FlowDocument = 1L << 53,
        FileNameRequired = 1L << 54,
        DefaultTemplate = 1L << 56,
        CreateDataFile = 1L << 57,
        CompileNotSupported = 1L << 58,
        Caching = 1L << 60,
        AutoVerifyOnSave = 1L << 61,
        /// <summary>
        /// This is the highest bit in use; bits 7, 10, 11, 13, 18, 24, 34, 55, 59 and 63 are
        /// unassigned.
        /// </summary>
        AlwaysEnabled = 1L << 62
    }

}
