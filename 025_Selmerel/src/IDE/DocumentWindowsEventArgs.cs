/*
 * Event arguments carrying a document window; Window is a public field left null by the
 * parameterless constructor.
 */
namespace Selmerel.IDE;  

public class DocumentWindowsEventArgs : EventArgs
    {
        public IDocumentWindowContentControl Window;

        public DocumentWindowsEventArgs()
        {
            
        }

        public DocumentWindowsEventArgs(IDocumentWindowContentControl window)
        {
            Window = window;
        }
    }
