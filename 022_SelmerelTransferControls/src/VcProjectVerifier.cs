/*
 * Verifies a whole project or chosen items of it and shows the outcome grouped by file. RunVerify
 * hands the project to ProjectVerifier, which lists the project's item paths and checks them in
 * parallel, storing one result per path in a shared ProjectVerificationResult. PopulateGrid then
 * writes one row per message, tagged with the file path, or a single success row when nothing was
 * reported.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// The parameterless constructor leaves Project and ProjectFilePath null, so they must be set
    /// before RunVerify.
    /// </summary>
    internal class VcProjectVerifier : Verifier
    {
        public VcProjectVerifier() { }

        public VcProjectVerifier(Project project, string filePath)
        {
            ProjectFilePath = filePath;
            Project = project;
        }

        public string ProjectFilePath { get; set; }
        public Project Project { get; set; }
        /// <summary>
        /// When set, only these items are verified instead of the whole project.
        /// </summary>
        public ProjectItem[] ProjectItems { get; set; }

        protected override void BuildGrid(System.Windows.Forms.DataGridView view)
        {
            view.Columns["Severity"].Visible = true;
            view.Columns["FileName"].Visible = true;
            view.Columns["ItemName"].Visible = true;
            view.Columns["Context"].Visible = true;
            view.Columns["Message"].Visible = true;
        }

        protected override void FillRow(System.Windows.Forms.DataGridViewRow row, VerificationMessage message)
        {
            row.Cells["ItemName"].Value = message.Name;
            row.Cells["Context"].Value = message.ContextType;
        }

        /// <summary>
        /// Overrides the base layout because the result is grouped by file rather than a flat
        /// message list.
        /// </summary>
        public override void PopulateGrid(System.Windows.Forms.DataGridView view, object messages)
        {
            view.Rows.Clear();

            foreach (DataGridViewColumn col in view.Columns)
            {
                col.Visible = false;
            }
            this.BuildGrid(view);

            // The messages argument must be a ProjectVerificationResult, as returned by RunVerify;
            // any other type makes the cast throw.
            var result = (ProjectVerificationResult)messages;

            // No items at all means no file was checked, shown as a success row.
            if (result.Items.Count == 0)
            {
                var row = view.Rows.Add();
                view.Rows[row].Cells["Message"].Value = Localizable.Strings.VerificationSuccessful_NoErrorsFound;
                return;
            }

            foreach (var itemResult in result.Items)
            {
                var item = itemResult.Value;

                // Items can carry null Messages; those produce no rows.
                if (item.Messages != null)
                {
                    foreach (var message in item.Messages)
                    {
                        var index = view.Rows.Add();
                        var row = view.Rows[index];

                        row.Cells["FileName"].Value = item.FilePath;
                        this.FillStandardItems(row, message);
                        this.FillRow(row, message);
                        this.SetRowColor(row, message);
                    }
                }
            }

            // Covers items that exist but hold no messages: two files with null Messages leave
            // zero rows, so the success row is added here.
            if (view.Rows.Count == 0)
            {
                var index = view.Rows.Add();
                view.Rows[index].Cells["Message"].Value = Localizable.Strings.VerificationSuccessful_NoErrorsFound;
                return;
            }
        }

        protected override object RunVerify()
        {
            var verifier = new ProjectVerifier(this.ProjectFilePath);
            // Given items (a folder) are checked alone; without them the whole project is.
            if (this.ProjectItems != null)
                verifier.VerifyItems(this.Project, this.ProjectItems);
            else
                verifier.VerifyProject(this.Project);

            return verifier.Result;
        }
    }

    /// <summary>
    /// Runs per-file verification across a project's items in parallel and gathers the outcomes in
    /// Result.
    /// </summary>
    internal class ProjectVerifier
    {
        /// <summary>
        /// Set by Cancel and read by each VerifyItem before it starts work.
        /// </summary>
        private bool _Cancelled;

        public ProjectVerifier(string projectFilePath)
        {
            FilePath = projectFilePath;
        }

        private string FilePath { get; set; }
        public ProjectVerificationResult Result { get; private set; }
        /// <summary>
        /// Unlike the Project overload, this uses the given path rather than FilePath and returns
        /// the result it built; the private overload still stores it in Result.
        /// </summary>
        public ProjectVerificationResult VerifyProject(string projectFilePath)
        {
            var project = Project.Load(projectFilePath);
            var result = new ProjectVerificationResult
            {
                FilePath = projectFilePath
            };

            this.VerifyProject(project, result);

            return result;
        }

        /// <summary>
        /// Result is replaced before the run, so each call starts empty.
        /// </summary>
        public ProjectVerificationResult VerifyProject(Project project)
        {
            this.Result = new ProjectVerificationResult() { FilePath = this.FilePath };
            this.VerifyProject(project, this.Result);

            return this.Result;
        }

        public void Cancel()
        {
            this._Cancelled = true;
        }

        public void VerifyItems(Project project, ProjectItem[] items)
        {
            this.Result = new ProjectVerificationResult() { FilePath = this.FilePath };
            // Only the keys of the returned map are used, as the file paths handed to VerifyItem.
            var paths = project.GetPathItems(items, true);

            // Cancelling the master token stops scheduling further paths, and Parallel.ForEach
            // then throws OperationCanceledException to the caller.
            var options = new ParallelOptions { CancellationToken = JaldaLinContext.MasterCancellationToken.Token };

            // VerifyItem runs concurrently for different paths, each adding its entry to the
            // shared Result.
            Parallel.ForEach(paths.Keys, options, VerifyItem);
        }

        private void VerifyProject(Project project, ProjectVerificationResult result)
        {
            this.Result = result;
            // A null item with true asks for the project's paths from the top rather than from a
            // chosen item.
            var paths = project.GetPathItems((ProjectItem)null, true);

            ParallelOptions options = new ParallelOptions() { CancellationToken = JaldaLinContext.MasterCancellationToken.Token };

            Parallel.ForEach(paths.Keys, options, VerifyItem);
        }

        /// <summary>
        /// Exceptions are turned into a result for that path, so one failing file does not abort
        /// the parallel loop.
        /// </summary>
        private void VerifyItem(string itemFilePath)
        {
            try
            {
                // Items that begin after Cancel return without adding anything, while ones already
                // running still finish.
                if (_Cancelled) return;

                var docManager = IdeManager.Instance.DocumentTemplates;
                // Files whose type the IDE's document templates cannot verify are skipped and get
                // no entry in Result.
                if (!docManager.CanVerify(itemFilePath)) return;

                var fileType = itemFilePath.GetFileType();
                var docTemplate = docManager[fileType];
                // The template registered for the file's type does the actual checking.
                var result = docTemplate.Verify(itemFilePath);
  
                Result.AddItem(itemFilePath, result);
            }
            catch (Exception ex)
            {
                // Keeps the exception's message as the text and its details in ErrorInfo.
                var itemMessage = new VerificationMessage(ex.Message)
                {
                    ErrorInfo = new ErrorInfo(ex),
                };

                // Use a VerificationMessageList as the result for the add
                var filePathResult = new VerificationMessageList
                    {
                        itemMessage
                    };

                Result.AddItem(itemFilePath, filePathResult);
            }
        }
    }
}
