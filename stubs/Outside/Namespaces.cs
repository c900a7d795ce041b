// Stands in for the namespaces of outside libraries (UnityLinq, Laser, Curves, Reactive, JSMiniJSON) that src names in using directives but uses nothing from.
namespace UnityLinq
{
	// Target of `using UL = UnityLinq.Unity;`: an alias needs a public type.
	public static class Unity { }
}

// A namespace holding only an internal type is enough for `using` from another assembly.
namespace Laser
{
	internal static class Marker { }
}

namespace Curves
{
	internal static class Marker { }
}

namespace Reactive
{
	internal static class Marker { }
}

namespace Reactive.Streams
{
	internal static class Marker { }
}

namespace JSMiniJSON
{
	internal static class Marker { }
}
