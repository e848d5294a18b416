using System.Collections.ObjectModel;
using System.Linq;

namespace JaldaLin
{
    /// <summary>
    /// A bindable list of bridges, looked up by identifier or name.
    /// </summary>
    public class BridgeCollection
    {
        public ObservableCollection<BridgeViewModel> Bridges { get; protected set; } = new ObservableCollection<BridgeViewModel>();

        public BridgeCollection()
        {
        }

        public BridgeViewModel GetById(string id)
        {
            return Bridges.FirstOrDefault(b => b.Identifier == id);
        }

        public BridgeViewModel GetByName(string name)
        {
            return Bridges.FirstOrDefault(b => b.Name == name);
        }
    }
}
