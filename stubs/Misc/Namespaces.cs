// Stands in for third-party namespaces that src only imports (a namespace needs a type to be importable from another assembly).
namespace CodeSmile.Extension { internal static class Namespace { } }
namespace Lean { internal static class Namespace { } }
namespace DanielLochner.Assets.SimpleScrollSnap { internal static class Namespace { } }
namespace Firebase.Analytics { internal static class Namespace { } }
