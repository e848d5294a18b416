/*
 * Lists cache jobs in a grid. BuildGrid defines ten read-only text columns, and AddRow fills one
 * row per JobInfo with values in that same column order. Each row keeps its JobInfo in Tag and is
 * colored by status through SetColor, which this class uses but does not declare, just like
 * dataGridView1.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Infragistics.Win.UltraWinGrid;

namespace Selmerel.ServerManager
{

    public class CacheJobInfoListControl : JobInfoListControl
    {
        /// <summary>
        /// Passes the cache monitor window straight to the base control; all further setup lives in
        /// the two overrides below.
        /// </summary>
        public CacheJobInfoListControl(DocumentWindowVirtualModelCacheMonitor documentWindowJobList)
            : base(documentWindowJobList)
        {
        }

        /// <summary>
        /// Column order here is the contract with AddRow, because Rows.Add and Rows.Insert fill
        /// cells by position, so adding, removing or reordering a column needs the same change to
        /// the parameters array there.
        /// </summary>
        protected override void BuildGrid()
        {
            // The entity, cache type and id columns use literal names, while the others take
            // nameof of the JobInfo property they show.
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_VirtualModelEntity,
                Name = "Entity",
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_VirtualModelEntityCacheType,
                Name = "Cache Type",
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_Status,
                Name = nameof(JobInfo.Status),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_Started,
                Name = nameof(JobInfo.StartTime),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_Ended,
                Name = nameof(JobInfo.EndTime),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_Duration,
                Name = nameof(JobInfo.Duration),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_Server,
                Name = nameof(JobInfo.ServerName),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_ErrorRecords,
                Name = nameof(JobInfo.RecordsWithErrors),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_WarnRecords,
                Name = nameof(JobInfo.RecordsWithWarnings),
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });
            // Last column, matched by jobInfo.JobId as the tenth value in AddRow.
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn
            {
                HeaderText = Localizable.Controls.Job_JobId,
                Name = "Id",
                ReadOnly = true,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells
            });

        }

        /// <summary>
        /// With insert true the row goes to the top of the grid; otherwise it is appended at the
        /// bottom.
        /// </summary>
        protected override void AddRow(JobInfo jobInfo, bool insert = false)
        {
            // Stays 0 when inserting, which is exactly the index Rows.Insert(0, ...) uses, so the
            // Tag and color steps reach the new row in both branches.
            var rowIndex = 0;
            // Ten values in the same order as the columns from BuildGrid; start and end times pass
            // through ToLocalTimeWithMinMaxCheck before display.
            object[] parameters = {
                jobInfo.VirtualModelEntity,
                jobInfo.VirtualModelCacheType,
                jobInfo.Status,
                jobInfo.StartTime.ToLocalTimeWithMinMaxCheck(),
                jobInfo.EndTime.ToLocalTimeWithMinMaxCheck(),
                jobInfo.Duration,
                jobInfo.ServerName,
                jobInfo.RecordsWithErrors,
                jobInfo.RecordsWithWarnings,
                jobInfo.JobId
            };

            if (insert)
            {
                dataGridView1.Rows.Insert(0, parameters);
            }
            else
            {
                // Rows.Add returns the new row's index, for example 5 when five rows already
                // exist, so the lines below address the appended row.
                rowIndex = dataGridView1.Rows.Add(parameters);
            }
            // Keeping the whole JobInfo on the row lets code holding a row get back to the job,
            // not only its displayed cell values.
            dataGridView1.Rows[rowIndex].Tag = jobInfo;
            SetColor(dataGridView1.Rows[rowIndex], jobInfo.Status);
        }
    }
}
