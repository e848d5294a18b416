/*
 * A view that receives a size allocation and exposes its width and height.
 */
using System.Runtime.CompilerServices;

namespace JaldaLin
{
    public interface ISizeAllocatedMixinClient
    {
        void OnSizeAllocatedMixin(double width, double height);
        double Width { get; }
        double Height { get; }
    }
}
