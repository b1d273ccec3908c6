// Stands in for the OSA namespaces that src only imports (a namespace needs a type to be importable from another assembly).
namespace frame8.Logic.Misc.Visual.UI.MyScrollView { internal static class Namespace { } }
namespace frame8.ScrollRectItemsAdapter.Util.CellViewsHolderBehaviours { internal static class Namespace { } }
