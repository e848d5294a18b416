/*
 * Power BI destination page. Connection values live in a static PBIconnectionInfo read from
 * PowerBIConnectionControl.CurrentInstance, so every instance of this page works on one shared
 * field value. OnActionChanged loads the dataflow item's token, dataset, table, client and
 * create-new flag into that shared object and into the connection control. CanMoveNext checks that
 * the token, dataset name and table name are set, copies the shared values back into the item, and
 * then stores the serialized connection as an MRU entry under MruTagName.
 */
using System.ComponentModel;

using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

using Selmerel.WindowsControls;
using Selmerel.Localization;
using System.Windows.Forms;

namespace Selmerel.Transfer.Wizards
{
    class PowerBiConnectionInfo
    {
    }

    [PageProperties(ImageName = "PowerBI16",
        Title = "Destination Power BI",
        Tooltip = "")]
    public class WizardPagePowerBIDestination : WizardPagePowerBILayout
    {
        private IContainer components;
        private PowerBIConnectionControl powerBIConnectionControl1;
        /// <summary>
        /// A static initializer reads this once when the type is initialized, so later changes to
        /// what PowerBIConnectionControl.CurrentInstance returns are not seen here.
        /// </summary>
        private static readonly PBIconnectionInfo CurrentInstance = PowerBIConnectionControl.CurrentInstance;
        /// <summary>
        /// Public field, so the tag SaveConnection stores under can be changed per page instance.
        /// </summary>
        public string MruTagName = "PowerBIConnection";

        public WizardPagePowerBIDestination()
        {
            InitializeComponent();
        }

        public override bool CanMoveNext
        {
            get
            {
                // A null token, dataset name or table name shows a message box and refuses the
                // move, so reading this getter can show UI. Empty strings pass this check.
                if (CurrentInstance.Token == null || CurrentInstance.DatasetName ==null || CurrentInstance.TableName ==null)
                {
                    System.Windows.Forms.MessageBox.Show(Localizable.Messages.PleaseAuthenticateWithPowerBIAndProvideDatasetAndTableNameBeforeProceeding.Text);
                    return false;
                }

                DataflowItemDataDestinationPowerBI.Token = CurrentInstance.Token;
                DataflowItemDataDestinationPowerBI.TableName = CurrentInstance.TableName;
                DataflowItemDataDestinationPowerBI.DatasetId = CurrentInstance.datasetId;
                DataflowItemDataDestinationPowerBI.DatasetName = CurrentInstance.DatasetName;
                DataflowItemDataDestinationPowerBI.ClientId = CurrentInstance.clientID;
                DataflowItemDataDestinationPowerBI.IsCreateNewDataset = CurrentInstance.IsCreateNewDataset;
                DataflowItemDataDestinationPowerBI.ConnectionTimeOut = CurrentInstance.ConnectionTimeOut;
                DataflowItemDataDestinationPowerBI.ExpireOnDate = CurrentInstance.ExpireOnDate;
   
                // Runs only after all values are copied into the item, so the saved entry matches
                // what the item now holds.
                SaveConnection();          

                return true;
            }
        }

        private void SaveConnection()
        {
            var xml = XmlConverter.ClassObjectToXml(CurrentInstance);
            JaldaLinContext.UserContext.AddMruInstance(MruTagName, xml, string.Empty, null);
        }

        protected override void OnSettingChanged()
        {
            base.OnSettingChanged();
            var layout = (RecordLayout)Setting.Destination;
        }

        /// <summary>
        /// Null when ItemData is not a DataflowItemDataDestinationPowerBI.
        /// </summary>
        private DataflowItemDataDestinationPowerBI DataflowItemDataDestinationPowerBI
        {
            get { return ItemData as DataflowItemDataDestinationPowerBI; }
        }

        public DesignerContext designerContext
        {
            get { return powerBIConnectionControl1.DesignerContext; }
            set { powerBIConnectionControl1.DesignerContext = value; }
        }

        protected override void OnActionChanged()
        {
            powerBIConnectionControl1.textBoxUser.Text = DataflowItemDataDestinationPowerBI.ClientId;
            CurrentInstance.Token = DataflowItemDataDestinationPowerBI.Token;
            CurrentInstance.TableName = DataflowItemDataDestinationPowerBI.TableName;
            CurrentInstance.datasetId = DataflowItemDataDestinationPowerBI.DatasetId;
            CurrentInstance.DatasetName = DataflowItemDataDestinationPowerBI.DatasetName;
            CurrentInstance.clientID = DataflowItemDataDestinationPowerBI.ClientId;
            CurrentInstance.IsCreateNewDataset = DataflowItemDataDestinationPowerBI.IsCreateNewDataset;
            // ConnectionTimeOut is divided by 1000 for the numeric box, e.g. 30000 in the item
            // shows as 30. The dataset and table boxes are filled only when IsCreateNewDataset is
            // true, and the base handler runs last, after all values are loaded.
            powerBIConnectionControl1.numericUpDownConnectionTimeOut.Value = DataflowItemDataDestinationPowerBI.ConnectionTimeOut / 1000;
            if (DataflowItemDataDestinationPowerBI.IsCreateNewDataset)
            {
                powerBIConnectionControl1.texboxDatasetName.Text =
                    DataflowItemDataDestinationPowerBI.DatasetName;
                powerBIConnectionControl1.textBoxTableName.Text = DataflowItemDataDestinationPowerBI.TableName;
            }

            base.OnActionChanged();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.powerBIConnectionControl1 = new Selmerel.WindowsControls.PowerBIConnectionControl();
            this.SuspendLayout();
            // 
            // powerBIConnectionControl1
            // 
            this.powerBIConnectionControl1.AllowSkinning = true;
            this.powerBIConnectionControl1.ApplyControlFormatting = false;
            this.powerBIConnectionControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.powerBIConnectionControl1.Location = new System.Drawing.Point(0, 0);
            this.powerBIConnectionControl1.Margin = new System.Windows.Forms.Padding(4);
            this.powerBIConnectionControl1.Name = "powerBIConnectionControl1";
            this.powerBIConnectionControl1.Size = new System.Drawing.Size(685, 512);
            this.powerBIConnectionControl1.TabIndex = 0;
            // 
            // WizardPagePowerBIDestination
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.powerBIConnectionControl1);
            this.Name = "WizardPagePowerBIDestination";
            this.Size = new System.Drawing.Size(685, 516);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
