/*
 * Document window that only initializes its markup-defined content and holds no logic.
 */
using Selmerel.IDE;

namespace Selmerel.ServerManager
{
    public partial class DocumentWindowClientUsersListWPF
    {
        public DocumentWindowClientUsersListWPF(IDocumentWindow holder) : base(holder)
        {
            InitializeComponent();
        }
    }
}
