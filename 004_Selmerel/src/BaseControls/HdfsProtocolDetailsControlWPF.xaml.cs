/*
 * Hosts the FTP details control for HDFS settings. The Details setter forwards the same object to
 * the embedded control, which does all the editing. The getters cast to HdfsProtocolDetails and
 * return null for any other type.
 */
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// Interaction logic for HdfsProtocolDetailsControlWPF.xaml
    /// </summary>
    public partial class HdfsProtocolDetailsControlWPF : FtpProtocolDetailsBaseWPF
    {
        public HdfsProtocolDetailsControlWPF()
        {
            InitializeComponent();
        }

         public HdfsProtocolDetails hdfsProtocolDetails
        {
            get { return this.Details as HdfsProtocolDetails; }
        }

        public override RemoteFileProtocolDetails Details
        {
            get { return base.Details as HdfsProtocolDetails; }
            set
            {
                base.Details = value;
                ftpProtocolDetailsControlBaseWPF1.Details = value;
            }
        }
    }
}
