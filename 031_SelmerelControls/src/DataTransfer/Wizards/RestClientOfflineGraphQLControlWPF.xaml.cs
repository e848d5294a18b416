/*
 * Hosts an offline GraphQL query editor: each text change is passed to the OnQueryChanged
 * subscriber, and SetGraphQLQuery writes a query into the editor's document.
 */
using Selmerel.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.Controls.DataTransfer.Wizards
{
    /// <summary>
    /// Interaction logic for RestClientOfflineGraphQLControlWPF.xaml
    /// </summary>
    public partial class RestClientOfflineGraphQLControlWPF : BaseUserControlWPF
    {
        public RestClientOfflineGraphQLControlWPF()
        {
            InitializeComponent();
        }
        private void GraphQLEditorWPF_TextChanged(object sender, EventArgs e)
        {
            // The false flag marks the change as coming from this editor, not an online one. The
            // null-conditional call does nothing when no handler is attached.
            OnQueryChanged?.Invoke(GraphQLEditorWpf.Text, false);
        }

        public void SetGraphQLQuery(string query)
        {
            this.GraphQLEditorWpf.Document.SetText(query);
        }
        public delegate void QueryChanged(string newQueryValue, bool fromOnlineEditor);

        public QueryChanged OnQueryChanged;
    }
}
