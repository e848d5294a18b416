/*
 * Adds target lookup and value equality to the light class. HasTarget resolves a name to a set
 * address through KeypadData and looks for it in the light's SetAddr slots; an unknown name yields
 * false, so empty 0 slots never match. Equals compares all four fields, SetAddr element by
 * element, and GetHashCode sums the hashes of the same fields, so equal lights get equal hashes.
 */
namespace JaldaLin.Keypad
{
    using System.Linq;

    public partial class KeypadLight
    {
        public bool HasTarget(string target)
        {
            int setAddr = KeypadData.GetSetAddr(target);
            if (setAddr == 0)
                return false;
            return SetAddr.Contains(setAddr);
        }

        public override string ToString()
        {
            return $"id: {SelmerelLightUuid}, number: {FixtureNumber}, type: {State} sets: {string.Join(", ", SetAddr)}";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is KeypadLight other))
                return false;

            return
                SelmerelLightUuid.Equals(other.SelmerelLightUuid) &&
                FixtureNumber.Equals(other.FixtureNumber) &&
                State.Equals(other.State) &&
                SetAddr.SequenceEqual(other.SetAddr);
        }

        public override int GetHashCode()
        {
            var hash = SelmerelLightUuid.GetHashCode() + FixtureNumber.GetHashCode() + State.GetHashCode();
            if (SetAddr != null)
            {
                foreach (int s in SetAddr)
                {
                    hash += s.GetHashCode();
                }
            }

            return hash;
        }
    }

}
