/*
 * Keeps a dataflow item's comment text and a text box in step. RefreshView copies the item's
 * Comment into the box. TextChanged writes user edits back to the item. The inherited
 * _ModifiedByRefresh flag is raised during that copy, so the text change made by RefreshView is
 * not written back as an edit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for AnnotationOptionsControlWPF.xaml
    /// </summary>
    public partial class AnnotationOptionsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        public AnnotationOptionsControlWPF()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is a direct cast, so if Action is not a comment item, the first read throws
        /// InvalidCastException.
        /// </summary>
        private DataflowItemDataComment CommentItemData => (DataflowItemDataComment)Action;

        private void textBoxComments_TextChanged(object sender, EventArgs e)
        {
            if (this._ModifiedByRefresh) return;

            CommentItemData.Comment = textBoxComments.Text;
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;
            textBoxComments.Text = CommentItemData.Comment;
            _ModifiedByRefresh = false;
        }

        protected override void LocalizeStrings()
        {
            label1.Content = Localizable.Strings.Comments;
            base.LocalizeStrings();            
        }
    }
}
