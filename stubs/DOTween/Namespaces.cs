// Stand-in for DOTween's plugin namespaces (DG.Tweening.Plugins.Options, DG.Tweening.Plugins.Core.PathCore).
// The game names them in `using` lines only: these internal placeholders make the namespaces exist.
namespace DG.Tweening.Plugins.Options
{
    internal struct VectorOptions
    {
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    internal class Path
    {
    }
}
