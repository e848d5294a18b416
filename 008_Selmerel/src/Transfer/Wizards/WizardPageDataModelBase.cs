/*
 * A base wizard page on which the user picks a database connection, loads a data model through it
 * and chooses the root entity that mapping starts from. A derived page supplies the layout in
 * SetDataModelLayout, which OnSettingChanged calls before RefreshView fills the controls. Choosing
 * a connection goes through GetDbInfo and RefreshDbInfo, which reload the model with
 * RefreshDataModel and GetDataModel when needed. The loaded model is verified, and the entity
 * combo is filled from the layout's DataModel. The _Refreshing flag stops handlers from writing
 * back or reloading while controls are being filled. CanMoveNext loads the model on demand and
 * blocks the move until a connection, a model and a root entity are present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    public partial class WizardPageDataModelBase : WizardPageBase
    {
        /// <summary>
        /// Layout edited by this page; derived pages set it through the protected setter, and Clean
        /// sets it to null.
        /// </summary>
        private DataModelLayoutBase _DataModelLayout;
        /// <summary>
        /// True while RefreshView or RefreshDataModel runs. The checkbox handler and
        /// RefreshDataModel return at once while it is set.
        /// </summary>
        private bool _Refreshing;
        private FilePath _FilePath = new FilePath();

        public WizardPageDataModelBase()
        {
            InitializeComponent();

            // The drop-down rebuilds its entity list each time it opens, so the list follows the
            // current model.
            comboBoxBaseObject.SelectedIndexChanged += new EventHandler( comboBoxBaseObject_SelectedIndexChanged );
            comboBoxBaseObject.DropDown             += new EventHandler( comboBoxBaseObject_DropDown );
            checkBoxShowCollections.CheckedChanged  += new EventHandler(this.CheckBoxShowCollections_CheckedChanged);
        }

        void CheckBoxShowCollections_CheckedChanged( object sender, EventArgs e )
        {
            if ( _Refreshing )
                return;

            // Writes the box straight to the data source item. It is skipped during RefreshView,
            // which sets the box from this same value.
            DataflowItemDataSourceDataModel.AllowCollections = checkBoxShowCollections.Checked;
        }

        /// <summary>
        /// A direct cast on every access, so an ItemData of another type throws
        /// InvalidCastException.
        /// </summary>
        DataflowItemDataSourceDataModel DataflowItemDataSourceDataModel => (DataflowItemDataSourceDataModel)ItemData;
    
        private void comboBoxBaseObject_DropDown( object sender, EventArgs e )
        {
            try
            {
                // Any exception from the refill is dropped so the list can still open; CPException
                // is already shown inside the refill.
                RefreshBaseObjectEntitiesCombo();
            }
            catch ( Exception )
            {
            }
        }

        public override void Clean()
        {
            _DataModelLayout = null;

            base.Clean();
        }

        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public DataModelLayoutBase DataModelLayout
        {
            get
            {
                return _DataModelLayout;
            }

            protected set
            {
                _DataModelLayout = value;
            }
        }

        public FilePath FilePath
        {
            get
            {
                return _FilePath;
            }

            set
            {
                _FilePath = value;
            }
        }

        public override bool CanMoveNext
        {
            get
            {
                if ( !base.CanMoveNext )
                    return false;

                // Checks run in order: connection, model path, loaded model, root entity. If the
                // model is still null after loading, this returns false without a message of its
                // own; GetDataModel shows the errors it catches.
                if ( DataModelLayout.DbInfo == null )
                {
                    InfoBox.Show( Localizable.Messages.ConnectionInformationMustBeProvided.Text );

                    return false;
                }

                // A specified model source needs a resolved path unless the provider implements
                // ISupportsInternalDataModel.
                if ( DataModelLayout.DataModelSource == DataModelSource.UseSpecified && string.IsNullOrEmpty( DataModelLayout.DataModelPathResolved.UncPath ) && !( DataModelLayout.DbInfo.GetProvider( ) is ISupportsInternalDataModel ) )
                {
                    InfoBox.Show( Localizable.Messages.PleaseProvideDataModelFilePath.Text );

                    return false;
                }

                // Auto load the model if not done yet.

                if ( DataModelLayout.DataModel == null )
                {
                    RefreshDataModel( );
                }

                if ( DataModelLayout.DataModel == null )
                {
                    return false;
                }

                if ( string.IsNullOrEmpty( DataModelLayout.BaseObjectName ) )
                {
                    InfoBox.Show( Localizable.Messages.SourceObjectMustBeSpecified.Text );

                    return false;
                }

                return true;
            }
        }


		public List<DataProviderType> GetSupportedProviders(bool onlyADMProvider = true)
		{
			var dbProviders = JaldaLinContext.DbProviders;

			// With a specified model source and reader options that override the model connection,
			// only the current connection's provider type is offered. Otherwise the result is
			// every registered provider whose type is Adm.
			if ( DataModelLayout.DataModelSource == DataModelSource.UseSpecified && ( ( QueryReaderOptions )( ( IHasLayout )ItemData ).Layout.ReaderOptions ).OverrideDataModelDbInfo )
				return new List<DataProviderType> { DataModelLayout.DbInfo.GetProvider().ProviderType};

			return dbProviders.GetProviderInfos().Where(item => item.ProviderType == DataProviderType.Adm).Select(item => item.ProviderType).ToList();
        }

        public override List<BarCommandLink> GetPageCommands()
        {
            return new List<BarCommandLink>
            {
                CreateRefreshCommand( typeof( QueryBuilderPageRefreshDataModel ) ),
                DataModelQueryPreviewCommand(typeof(QueryPreviewCommandShow))
            };
        }

        BarCommandLink CreateRefreshCommand( Type type )
        {
            // Created by reflection, then cast to QueryBuilderPageRefreshDataModel, so the type
            // passed must be that class or derive from it.
            var command = ( ICommand ) Activator.CreateInstance( type );

            ( ( QueryBuilderPageRefreshDataModel )command ).LayoutPage = this;

            return command.MakeLink();
        }

        void RefreshView()
        {
            try
            {
                // Set so that setting the checkbox below does not write the value back to the
                // item.
                _Refreshing = true;

                checkBoxShowCollections.Checked = DataflowItemDataSourceDataModel.AllowCollections;

				// DbInfo may be null here until a connection is chosen.
				textBoxModelConnectionDetails.Text = DataModelLayout.DbInfo?.ToString();
                
                RefreshBaseObjectEntitiesCombo();

                // With no root entity name this returns before SetControlState, and finally still
                // clears the flag.
                if ( string.IsNullOrEmpty( DataModelLayout.BaseObjectName ) )
                    return;

                foreach ( IMetaObject name in comboBoxBaseObject.Items )
                {
                    // The match is an exact, case-sensitive comparison of names.
                    if ( name.Name.Equals( DataModelLayout.BaseObjectName ) )
                    {
                        comboBoxBaseObject.SelectedItem = name;

                        break;
                    }
                }

                SetControlState();
            }
            finally
            {
                _Refreshing = false;
            }
        }

        void RefreshBaseObjectEntitiesCombo()
        {
            // Cleared before the try. With no model the list stays empty; a CPException part way
            // through keeps the entries added so far and shows the error.
            comboBoxBaseObject.Items.Clear();

            try
            {
                if ( DataModelLayout.DataModel == null )
                    return;

                foreach ( IMetaObject entity in DataModelLayout.DataModel.MetaObjects )
                {
                    comboBoxBaseObject.Items.Add( entity );

                    // Each matching name reassigns the selection, so of entities with equal names
                    // the last one enumerated stays selected.
                    if ( entity.Name.Equals( DataModelLayout.BaseObjectName ) )
                    {
                        comboBoxBaseObject.SelectedItem = entity;
                    }
                }
            }
            catch ( CPException ex )
            {
                InfoBox.ShowError( ex );
            }
        }

        IDataModel GetDataModel()
        {
            try
            {
                DatabaseInfo databaseInfo = GetDatabaseInfo();

                if ( databaseInfo == null )
                {
                    // No usable connection gives a null model and no message.
                    return null;
                }

                var dataModel =  DataModelLayout.LoadDataModel( databaseInfo );

                if ( dataModel != null )
                {
                    // VerifyModel throws CPException on its first message; the catch below shows
                    // it and returns null.
                    VerifyModel( dataModel );
                }

                return dataModel;
            }
            catch ( CPException ex )
            {
                InfoBox.ShowError( this, ex );

                return null;
            }
            // Unexpected exception
            catch ( Exception ex )
            {
                InfoBox.ShowError( this, ex );

                return null;
            }
        }

        DatabaseInfo GetDatabaseInfo()
        {
            // An item without IContainsReferenceToAction has no connection here, even if the
            // layout holds a DbInfo.
            var sharedSettings = ItemData as IContainsReferenceToAction;
            if ( sharedSettings == null ) return null;

            if ( sharedSettings.SharingConnection )
            {
                var sharedConnection = ItemData as IContainsReferenceToAction;
                // Comparing with true covers both a null context and a missing connection name.
                if ( DesignerContext?.DocumentContext?.DbConnections.ContainsKey( sharedConnection.SharedConnectionName ) != true)
                {
                    return null;
                }

                var connection = DesignerContext?.DocumentContext?.DbConnections[sharedConnection.SharedConnectionName];
                if ( connection == null ) return null;

                return connection.DbInfo;
            }

            // A connection that is not shared comes from the layout itself.
            return DataModelLayout.DbInfo;
        }

        private void VerifyModel( IDataModel model )
        {
            var modelVerifier = new ModelVerifier( );

            var context = new ModelVerificationContext
            {
                Model = model
            };

            modelVerifier.Verify( context );

            if ( context.Messages.Count > 0 )
            {
                // Only the first verification message goes into the error text.
                throw new CPException( string.Format( Localizable.Messages.DataModelHasErrors_P0.Text, context.Messages[0].Message ) );
            }
        }

        private void comboBoxBaseObject_SelectedIndexChanged( object sender, EventArgs e )
        {
            if ( comboBoxBaseObject.SelectedItem == null )
            {
                // A cleared selection also clears the stored root entity name.
                DataModelLayout.BaseObjectName = null;

                return;
            }

            DataModelLayout.BaseObjectName = ( ( IMetaObject )comboBoxBaseObject.SelectedItem ).Name;
        }

        void buttonModelConnection_Click( object sender, EventArgs e )
        {
            GetDbInfo();
        }

        internal void RefreshDataModel()
        {
            try
            {
                if ( _Refreshing )
                    return;

                // The model and root name are cleared before loading, so a failed load leaves both
                // empty.
                DataModelLayout.DataModel   = null;
                DataModelLayout.BaseObjectName = null;

                // Set after the early-return check, so a nested call made during the load returns
                // at once.
                _Refreshing = true;

                var dataModel = GetDataModel();

				// The result, which may be null, is stored as DbDataModel; the combo is then
				// rebuilt from the layout's DataModel.
				DataModelLayout.DbDataModel = dataModel;

				RefreshBaseObjectEntitiesCombo();

                SetControlState();

                _Refreshing = false;
            }
            catch ( CPException ex )
            {
                InfoBox.ShowError( this, ex );
                // On CPException the model is cleared, and finally resets the flag on every path.
                DataModelLayout.DataModel = null;
                return;
            }
            finally
            {
                _Refreshing = false;
            }
        }

        void SetControlState()
        {
        }

        void GetDbInfo()
        {
            var dbInfo       = DataModelLayout.DbInfo;
            DatabaseInfo dbInfo1      = null;
            var isConnectionShared = false;
            var sharedConnection = "";
            ( dbInfo1, isConnectionShared, sharedConnection ) = GetDbInfo( nameof( Selmerel.BaseControls.Resources.RecentDataModelConnection ), dbInfo, true );

            RefreshDbInfo( dbInfo1, isConnectionShared, sharedConnection );
        }

        private void RefreshDbInfo( DatabaseInfo databaseInfo, bool sharingConnection, string sharedConnection )
        {
            // A null result leaves the layout, the text box and the model unchanged.
            if ( databaseInfo == null ) return;

            // This is computed before DbInfo is replaced. Only a missing DbInfo or a
            // change of server or service name reloads the model; other connection changes keep
            // it.
            var refreshDataModel = DataModelLayout.DbInfo == null || DataModelLayout.DbInfo.Server != databaseInfo.Server || DataModelLayout.DbInfo.ServiceName != databaseInfo.ServiceName;

            DataModelLayout.DbInfo = databaseInfo;

            // This text is replaced below when the item implements IContainsReferenceToAction: by
            // the shared name if sharing, else by DbInfo.ToString().
            textBoxModelConnectionDetails.Text = databaseInfo.GetDetail( true );

            var dataSource = this.ItemData as IContainsReferenceToAction;
            if ( dataSource != null )
            {
                dataSource.SharingConnection      = sharingConnection;
                dataSource.SharedConnectionName = sharedConnection;

                if ( dataSource.SharingConnection )
                {
                    textBoxModelConnectionDetails.Text = dataSource.SharedConnectionName;
                }
                else
                {
                    textBoxModelConnectionDetails.Text = ( DataModelLayout.DbInfo ).ToString();
                }
            }

            // The reload runs after the sharing settings are stored, so GetDatabaseInfo sees the
            // new choice.
            if ( refreshDataModel )
            {
                RefreshDataModel();
            }
        }

        protected ValueTuple<DatabaseInfo, bool, string> GetDbInfo(string defaultTag, DatabaseInfo dbInfo, bool includeDatabaseName, bool onlyADMProvider = true)
        {
            // The dialog always asks for a schema and asks for a database name only if
            // includeDatabaseName is true.
            var connectionInfo = new ConnectionInfoUI()
            {
                AskForSchema = true,
                AskForDatabaseName = includeDatabaseName,
                DesignerContext = DesignerContext
            };

            var dataActionInfo = ItemData as IContainsReferenceToAction;

            // An item without IContainsReferenceToAction passes "not shared" and a null connection
            // name.
            var (databaseInfo, isConnectionShared, sharedConnection) = connectionInfo.GetDbInfo(ParentForm, dbInfo, false, GetSupportedProviders(onlyADMProvider), dataActionInfo?.SharingConnection ?? false, dataActionInfo?.SharedConnectionName);

            return (databaseInfo, isConnectionShared, sharedConnection);
        }

        protected override void OnSettingChanged()
        {
            base.OnSettingChanged();

            // The layout must be set before RefreshView reads it.
            SetDataModelLayout();

            RefreshView();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox3.Text = Localizable.Controls.WizardPageDataModelBase_groupBox3_Text;
            label1.Text = Localizable.Controls.WizardPageDataModelBase_label1_Text;
            label3.Text = Localizable.Controls.WizardPageDataModelBase_label3_Text;
            buttonModelConnection.Text = Localizable.Controls.WizardPageDataModelBase_buttonModelConnection_Text;
            label2.Text = Localizable.Controls.WizardPageDataModelBase_label2_Text;
        }
    }
}
