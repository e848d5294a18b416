namespace Selmerel.ServerManager.Controls
{
  public partial class FormJobGridAdvanceSearch
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      lblJobName = new System.Windows.Forms.Label();
      txtJobName = new System.Windows.Forms.TextBox();
      lblJobType = new System.Windows.Forms.Label();
      enumComboBoxJobType = new Selmerel.WindowsControls.EnumComboBox();
      listViewJobStatus = new System.Windows.Forms.ListView();
      labelStatus = new System.Windows.Forms.Label();
      enumComboBoxDateRange = new Selmerel.WindowsControls.EnumComboBox();
      labelDateRange = new System.Windows.Forms.Label();
      lblServers = new System.Windows.Forms.Label();
      comboBoxServers = new System.Windows.Forms.ComboBox();
      checkBoxOnlyMyJobs = new System.Windows.Forms.CheckBox();
      checkBoxShowParentJobOnly = new System.Windows.Forms.CheckBox();
      recentSearchLabel = new System.Windows.Forms.Label();
      comboBoxRecentSearch = new System.Windows.Forms.ComboBox();
      labelUser = new System.Windows.Forms.Label();
      textBoxUser = new System.Windows.Forms.TextBox();
      panelBody.SuspendLayout();
      this.SuspendLayout();
      // 
      // panelBody
      // 
      panelBody.Controls.Add(labelUser);
      panelBody.Controls.Add(textBoxUser);
      panelBody.Controls.Add(recentSearchLabel);
      panelBody.Controls.Add(comboBoxRecentSearch);
      panelBody.Controls.Add(lblServers);
      panelBody.Controls.Add(comboBoxServers);
      panelBody.Controls.Add(lblJobName);
      panelBody.Controls.Add(txtJobName);
      panelBody.Controls.Add(labelStatus);
      panelBody.Controls.Add(listViewJobStatus);
      panelBody.Controls.Add(lblJobType);
      panelBody.Controls.Add(enumComboBoxJobType);
      panelBody.Controls.Add(labelDateRange);
      panelBody.Controls.Add(enumComboBoxDateRange);
      panelBody.Controls.Add(checkBoxOnlyMyJobs);
      panelBody.Controls.Add(checkBoxShowParentJobOnly);
      panelBody.Margin = new System.Windows.Forms.Padding(5);
      panelBody.Size = new System.Drawing.Size(807, 370);
      // 
      // lblJobName
      // 
      lblJobName.AutoSize = true;
      lblJobName.BackColor = System.Drawing.SystemColors.Window;
      lblJobName.Location = new System.Drawing.Point(17, 113);
      lblJobName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      lblJobName.Name = "lblJobName";
      lblJobName.Size = new System.Drawing.Size(137, 17);
      lblJobName.TabIndex = 0;
      lblJobName.Text = "Job Name/Filename:";
      // 
      // txtJobName
      // 
      txtJobName.Location = new System.Drawing.Point(169, 108);
      txtJobName.Margin = new System.Windows.Forms.Padding(4);
      txtJobName.Name = "txtJobName";
      txtJobName.Size = new System.Drawing.Size(272, 22);
      txtJobName.TabIndex = 2;
      // 
      // lblJobType
      // 
      lblJobType.AutoEllipsis = true;
      lblJobType.BackColor = System.Drawing.SystemColors.Window;
      lblJobType.Location = new System.Drawing.Point(480, 114);
      lblJobType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      lblJobType.Name = "lblJobType";
      lblJobType.Size = new System.Drawing.Size(99, 21);
      lblJobType.TabIndex = 11;
      lblJobType.Text = "Job Type:";
      // 
      // enumComboBoxJobType
      // 
      enumComboBoxJobType.AutoCompleteMode =  System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      enumComboBoxJobType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      enumComboBoxJobType.BackColor = System.Drawing.SystemColors.Window;
      enumComboBoxJobType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      enumComboBoxJobType.FormattingEnabled = true;
      enumComboBoxJobType.Location = new System.Drawing.Point(587, 110);
      enumComboBoxJobType.Margin = new System.Windows.Forms.Padding(4);
      enumComboBoxJobType.Name = "enumComboBoxJobType";
      enumComboBoxJobType.Size = new System.Drawing.Size(164, 24);
      enumComboBoxJobType.TabIndex = 5;
      // 
      // listViewJobStatus
      // 
      listViewJobStatus.BackColor = System.Drawing.SystemColors.Window;
      listViewJobStatus.CheckBoxes = true;
      listViewJobStatus.FullRowSelect = true;
      listViewJobStatus.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      listViewJobStatus.Location = new System.Drawing.Point(169, 153);
      listViewJobStatus.Margin = new System.Windows.Forms.Padding(4);
      listViewJobStatus.Name = "listViewJobStatus";
      listViewJobStatus.Size = new System.Drawing.Size(272, 186);
      listViewJobStatus.TabIndex = 3;
      listViewJobStatus.UseCompatibleStateImageBehavior = false;
      listViewJobStatus.View = System.Windows.Forms.View.List;
      // 
      // labelStatus
      // 
      labelStatus.AutoEllipsis = true;
      labelStatus.BackColor = System.Drawing.SystemColors.Window;
      labelStatus.Location = new System.Drawing.Point(17, 156);
      labelStatus.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      labelStatus.Name = "labelStatus";
      labelStatus.Size = new System.Drawing.Size(140, 21);
      labelStatus.TabIndex = 16;
      labelStatus.Text = "Job Status:";
      // 
      // enumComboBoxDateRange
      // 
      enumComboBoxDateRange.AutoCompleteMode =  System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      enumComboBoxDateRange.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      enumComboBoxDateRange.BackColor = System.Drawing.SystemColors.Window;
      enumComboBoxDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      enumComboBoxDateRange.FormattingEnabled = true;
      enumComboBoxDateRange.Location = new System.Drawing.Point(587, 151);
      enumComboBoxDateRange.Margin = new System.Windows.Forms.Padding(4);
      enumComboBoxDateRange.Name = "enumComboBoxDateRange";
      enumComboBoxDateRange.Size = new System.Drawing.Size(164, 24);
      enumComboBoxDateRange.TabIndex = 6;
      // 
      // labelDateRange
      // 
      labelDateRange.AutoEllipsis = true;
      labelDateRange.BackColor = System.Drawing.SystemColors.Window;
      labelDateRange.Location = new System.Drawing.Point(480, 156);
      labelDateRange.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      labelDateRange.Name = "labelDateRange";
      labelDateRange.Size = new System.Drawing.Size(99, 21);
      labelDateRange.TabIndex = 32;
      labelDateRange.Text = "Date Range:";
      // 
      // lblServers
      // 
      lblServers.AutoSize = true;
      lblServers.BackColor = System.Drawing.SystemColors.Window;
      lblServers.Location = new System.Drawing.Point(17, 66);
      lblServers.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      lblServers.Name = "lblServers";
      lblServers.Size = new System.Drawing.Size(57, 17);
      lblServers.TabIndex = 34;
      lblServers.Text = "Servers";
      // 
      // comboBoxServers
      // 
      comboBoxServers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      comboBoxServers.FormattingEnabled = true;
      comboBoxServers.Location = new System.Drawing.Point(169, 62);
      comboBoxServers.Margin = new System.Windows.Forms.Padding(4);
      comboBoxServers.Name = "comboBoxServers";
      comboBoxServers.Size = new System.Drawing.Size(272, 24);
      comboBoxServers.TabIndex = 1;
      // 
      // checkBoxOnlyMyJobs
      // 
      checkBoxOnlyMyJobs.AutoEllipsis = true;
      checkBoxOnlyMyJobs.BackColor = System.Drawing.SystemColors.Window;
      checkBoxOnlyMyJobs.Location = new System.Drawing.Point(484, 203);
      checkBoxOnlyMyJobs.Margin = new System.Windows.Forms.Padding(4);
      checkBoxOnlyMyJobs.Name = "checkBoxOnlyMyJobs";
      checkBoxOnlyMyJobs.Size = new System.Drawing.Size(220, 21);
      checkBoxOnlyMyJobs.TabIndex = 7;
      checkBoxOnlyMyJobs.Text = "Show My Jobs Only";
      checkBoxOnlyMyJobs.UseVisualStyleBackColor = false;
      // 
      // checkBoxShowParentJobOnly
      // 
      checkBoxShowParentJobOnly.AutoEllipsis = true;
      checkBoxShowParentJobOnly.BackColor = System.Drawing.SystemColors.Window;
      checkBoxShowParentJobOnly.Location = new System.Drawing.Point(484, 244);
      checkBoxShowParentJobOnly.Margin = new System.Windows.Forms.Padding(4);
      checkBoxShowParentJobOnly.Name = "checkBoxShowParentJobOnly";
      checkBoxShowParentJobOnly.Size = new System.Drawing.Size(220, 21);
      checkBoxShowParentJobOnly.TabIndex = 8;
      checkBoxShowParentJobOnly.Text = "Show Root Level Jobs Only";
      checkBoxShowParentJobOnly.UseVisualStyleBackColor = false;
      // 
      // recentSearchLabel
      // 
      recentSearchLabel.AutoSize = true;
      recentSearchLabel.BackColor = System.Drawing.SystemColors.Window;
      recentSearchLabel.Location = new System.Drawing.Point(17, 23);
      recentSearchLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      recentSearchLabel.Name = "recentSearchLabel";
      recentSearchLabel.Size = new System.Drawing.Size(102, 17);
      recentSearchLabel.TabIndex = 36;
      recentSearchLabel.Text = "Recent Search";
      // 
      // comboBoxRecentSearch
      // 
      comboBoxRecentSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      comboBoxRecentSearch.FormattingEnabled = true;
      comboBoxRecentSearch.Location = new System.Drawing.Point(169, 20);
      comboBoxRecentSearch.Margin = new System.Windows.Forms.Padding(4);
      comboBoxRecentSearch.Name = "comboBoxRecentSearch";
      comboBoxRecentSearch.Size = new System.Drawing.Size(581, 24);
      comboBoxRecentSearch.TabIndex = 0;
      // 
      // labelUser
      // 
      labelUser.AutoSize = true;
      labelUser.BackColor = System.Drawing.SystemColors.Window;
      labelUser.Location = new System.Drawing.Point(480, 68);
      labelUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      labelUser.Name = "labelUser";
      labelUser.Size = new System.Drawing.Size(42, 17);
      labelUser.TabIndex = 37;
      labelUser.Text = "User:";
      // 
      // textBoxUser
      // 
      textBoxUser.Location = new System.Drawing.Point(587, 63);
      textBoxUser.Margin = new System.Windows.Forms.Padding(4);
      textBoxUser.Name = "textBoxUser";
      textBoxUser.Size = new System.Drawing.Size(164, 22);
      textBoxUser.TabIndex = 4;
      // 
      // FormJobGridAdvanceSearch
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      ClientSize = new System.Drawing.Size(807, 398);
      helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
      Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
      MaximumSize = new System.Drawing.Size(825, 445);
      MinimumSize = new System.Drawing.Size(825, 445);
      Name = "FormJobGridAdvanceSearch";
      ShowCancel = true;
      helpProvider.SetShowHelp(this, true);
      ShowIcon = false;
      Text = "Advanced Search";
      Load += new System.EventHandler(FormJobGridAdvanceSearch_Load);
      panelBody.ResumeLayout(false);
      panelBody.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Label lblJobName;
    private System.Windows.Forms.TextBox txtJobName;
    private System.Windows.Forms.Label lblJobType;
    private WindowsControls.EnumComboBox enumComboBoxJobType;
    private System.Windows.Forms.ListView listViewJobStatus;
    private System.Windows.Forms.Label labelStatus;
    private WindowsControls.EnumComboBox enumComboBoxDateRange;
    private System.Windows.Forms.Label labelDateRange;
    private System.Windows.Forms.ComboBox comboBoxServers;
    private System.Windows.Forms.Label lblServers;
    private System.Windows.Forms.CheckBox checkBoxOnlyMyJobs;
    private System.Windows.Forms.CheckBox checkBoxShowParentJobOnly;
    private System.Windows.Forms.Label recentSearchLabel;
    private System.Windows.Forms.ComboBox comboBoxRecentSearch;
    private System.Windows.Forms.Label labelUser;
    private System.Windows.Forms.TextBox textBoxUser;
  }
}
