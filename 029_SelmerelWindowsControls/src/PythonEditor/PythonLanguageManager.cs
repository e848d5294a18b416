/*
 * Keeps one shared PythonSyntaxLanguage for the Python editors. Each new manager adds a read-only
 * region tagger, swaps the library's quick info, parameter info and completion providers for
 * custom ones, and adds the stub scripts folder and the environment's site-packages to the project
 * search paths. Callers reach it through Instance, which builds a new manager when none exists or
 * when the cache directory is missing.
 */
using QuaneniaSoftware.Text.Languages.Python;
using QuaneniaSoftware.Text.Languages.Python.Implementation;
using QuaneniaSoftware.Text.Languages.Python.Reflection;
using QuaneniaSoftware.Text.Tagging.Implementation;
using Selmerel.Core;
using Selmerel.TransferFlowUI.TextReport.Fixed_Length;
using System.IO;

namespace Selmerel.WindowsControls.PythonEditor;

public class PythonLanguageManager
{
    public PythonSyntaxLanguage Language { get; } = new PythonSyntaxLanguage();

    /// <summary>
    /// Private, so managers come only from CreateNewInstance, and every one registers its services
    /// on its own new language object.
    /// </summary>
    PythonLanguageManager()
    {
        Language.RegisterService(new CodeDocumentTaggerProvider<ReadOnlyRegionTagger>(typeof(ReadOnlyRegionTagger)));
        Language.UnregisterService<PythonQuickInfoProvider>();
        Language.UnregisterService<PythonParameterInfoProvider>();
        Language.UnregisterService<PythonCompletionProvider>();
        Language.RegisterService(new CustomPythonQuickInfoProvider());
        Language.RegisterService(new CustomPythonParameterInfoProvider());
        Language.RegisterService(new CustomPythonCompletionProvider());
        var project = Language.GetService<IProject>();

        project.SearchPaths.Add(FilePath.Combine(JaldaLinContext.PythonEnvironmentOptions.BasePythonFilesPath.UncPath, "PythonInterpreterScripts", "python_stubs"));
        project.SearchPaths.Add(FilePath.Combine(JaldaLinContext.PythonEnvironmentOptions.EnvPath.UncPath, "lib", "site-packages"));
    }

    private static PythonLanguageManager _instance;

    public static PythonLanguageManager Instance
    {
        get
        {
            // Checked on every read: if the cache directory is absent, a new manager replaces the
            // current one. Callers that kept an earlier Language then hold a different object.
            if (!Directory.Exists(JaldaLinContext.PythonEnvironmentOptions.QuaneniaCacheDirectory.UncPath) || _instance == null)
                CreateNewInstance();
            return _instance;
        }
    }

    public static void CreateNewInstance()
    {
        _instance = new PythonLanguageManager();
    }
}
