/*
 * A dialog that edits a NoSQL DatabaseInfo by hosting a connection control for MongoDB or
 * Cassandra. Setting CurrentInstance, or picking an entry in the recently-used combo, refills that
 * combo from the user's MRU list for the provider. It then replaces the hosted control with a new
 * one bound to the instance. Any other provider makes the refresh throw NotSupportedException.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormNoSqlConnectionWPF.xaml
    /// </summary>
    public partial class FormNoSqlConnectionWPF : OKCancelDialogFormWPF
    {
        private DatabaseInfo _CurrentInstance;
        /// <summary>
        /// Maps the provider to its MRU list key, giving an empty string for other providers. It
        /// reads _CurrentInstance, which must be set.
        /// </summary>
        private string MruTagName
        {
            get
            {
                switch (_CurrentInstance.NoSqlProvider)
                {
                    case NoSqlProviderType.MongoDb:
                        return "MongoConnection";
                    case NoSqlProviderType.Cassandra:
                        return "CassandraConnection";
                    default:
                        return string.Empty;
                }
            }
        }
        private readonly int comboxRecentDefaultWidth = 360;

        public FormNoSqlConnectionWPF()
        {
            InitializeComponent();
            comboBoxRecentlyUsed.SelectionChanged += comboBoxRecentlyUsed_SelectedIndexChanged;
        }

        /// <summary>
        /// Items are anonymous objects, so Value is read through reflection. A missing Value, or
        /// one that is not a DatabaseInfo, is ignored.
        /// </summary>
        private void comboBoxRecentlyUsed_SelectedIndexChanged(object sender, EventArgs e)
        {
            var assignedValue = comboBoxRecentlyUsed.SelectedItem
                                    ?.GetType().GetProperty("Value")?.GetValue(comboBoxRecentlyUsed.SelectedItem, null) as DatabaseInfo;

            if (assignedValue != null)
            {
                _CurrentInstance = assignedValue;
                RefreshProviderControls();
            }
        }

        private void RefreshProviderControls()
        {
            FillRecentComboBox();

            switch (_CurrentInstance.NoSqlProvider)
            {
                case NoSqlProviderType.MongoDb:
                    AddProviderControl(new MongoDbConnectionControlWPF() { DbInfo = _CurrentInstance });
                    break;

                case NoSqlProviderType.Cassandra:
                    AddProviderControl(new CassandraConnectionControlWPF() { DbInfo = _CurrentInstance });
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each MRU description is deserialized from XML into a DatabaseInfo. Entries that fail to
        /// deserialize are skipped, and each one that succeeds shows its Name as the Text.
        /// </summary>
        public void FillRecentComboBox()
        {
            comboBoxRecentlyUsed.Items.Clear();
            foreach (MruItem item in JaldaLinContext.UserContext.GetListForDisplay(MruTagName))
            {
                try
                {
                    var info = (DatabaseInfo)XmlConverter.XmlToClassObject(item.Description, typeof(DatabaseInfo));
                    comboBoxRecentlyUsed.Items.Add(new { Value = info, Text = item.Name });
                }
                catch (Exception)
                {
                    //do nothing
                }
            }

            comboBoxRecentlyUsed.DisplayMemberPath = "Text";
            comboBoxRecentlyUsed.SelectedValuePath = "Value";
        }

        public DatabaseInfo CurrentInstance
        {
            get
            { return _CurrentInstance; }
            set 
            { 
                _CurrentInstance = value;
                RefreshProviderControls();
            }
        }

        /// <summary>
        /// Assigning Child replaces any previous provider control, so only one is hosted at a time.
        /// </summary>
        private void AddProviderControl(UserControl control)
        {
            groupBoxControl.Child = control;
            groupBoxControl.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
