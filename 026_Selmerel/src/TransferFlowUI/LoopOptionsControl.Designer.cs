namespace Selmerel.TransferFlowUI
{
	partial class LoopOptionsControl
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

		private System.Windows.Forms.CheckBox checkBoxRunItemsInParallel;
		private System.Windows.Forms.NumericUpDown numericUpDownDegreeOfParallelism;
		private System.Windows.Forms.Label labelDegreeOfParallelism;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			checkBoxRunItemsInParallel = new System.Windows.Forms.CheckBox();
			numericUpDownDegreeOfParallelism = new System.Windows.Forms.NumericUpDown();
			labelDegreeOfParallelism = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)numericUpDownDegreeOfParallelism).BeginInit();
			SuspendLayout();
			// 
			// checkBoxRunItemsInParallel
			// 
			checkBoxRunItemsInParallel.AutoSize = true;
			checkBoxRunItemsInParallel.Location = new System.Drawing.Point(18, 16);
			checkBoxRunItemsInParallel.Name = "checkBoxRunItemsInParallel";
			checkBoxRunItemsInParallel.Size = new System.Drawing.Size(123, 17);
			checkBoxRunItemsInParallel.TabIndex = 0;
			checkBoxRunItemsInParallel.Text = "Run Items In Parallel";
			checkBoxRunItemsInParallel.UseVisualStyleBackColor = true;
			checkBoxRunItemsInParallel.CheckedChanged += checkBoxRunItemsInParallel_CheckedChanged;
			// 
			// numericUpDownDegreeOfParallelism
			// 
			numericUpDownDegreeOfParallelism.Location = new System.Drawing.Point(141, 42);
			numericUpDownDegreeOfParallelism.Name = "numericUpDownDegreeOfParallelism";
			numericUpDownDegreeOfParallelism.Size = new System.Drawing.Size(72, 20);
			numericUpDownDegreeOfParallelism.TabIndex = 1;
			numericUpDownDegreeOfParallelism.ValueChanged += numericUpDownDegreeOfParallelism_ValueChanged;
			// 
			// labelDegreeOfParallelism
			// 
			labelDegreeOfParallelism.AutoSize = true;
			labelDegreeOfParallelism.Location = new System.Drawing.Point(17, 44);
			labelDegreeOfParallelism.Name = "labelDegreeOfParallelism";
			labelDegreeOfParallelism.Size = new System.Drawing.Size(108, 13);
			labelDegreeOfParallelism.TabIndex = 2;
			labelDegreeOfParallelism.Text = "Degree Of Parallelism";
			// 
			// LoopOptionsControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(labelDegreeOfParallelism);
			Controls.Add(numericUpDownDegreeOfParallelism);
			Controls.Add(checkBoxRunItemsInParallel);
			Name = "LoopOptionsControl";
			Size = new System.Drawing.Size(264, 77);
			((System.ComponentModel.ISupportInitialize)numericUpDownDegreeOfParallelism).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
