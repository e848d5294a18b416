namespace Selmerel.ServerManager
{
    public partial class DocumentWindowServerConnection : DocumentWindowCustomPersistable
    {
    }
}
