// Generated
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

/// <summary>
/// Each property returns the entry at a fixed index of __all, so the properties and the array must
/// stay in the same order.
/// </summary>
[SuppressMessage("ReSharper", "CheckNamespace")]
public sealed class SRLayers {
	/// <summary>
	/// The private constructor stops instances; only the static members are used.
	/// </summary>
	private SRLayers() {}

	/// <summary>
	/// Index 0 of __all is the layer named Body with number 8; the later properties go up by one,
	/// through Enemy_Wheel at index 5 with number 13.
	/// </summary>
	public static TypeSafe.Layer Body {
		get { return __all[0]; }
	}
	public static TypeSafe.Layer Terrain {
		get { return __all[1]; }
	}
	public static TypeSafe.Layer Wheel {
		get { return __all[2]; }
	}
	public static TypeSafe.Layer Enemy {
		get { return __all[3]; }
	}
	public static TypeSafe.Layer Biker_Cage {
		get { return __all[4]; }
	}
	public static TypeSafe.Layer Enemy_Wheel {
		get { return __all[5]; }
	}

	/// <summary>
	/// The ReadOnlyCollection wrapper makes the list read-only, so callers cannot replace entries
	/// through All.
	/// </summary>
	public static IList<TypeSafe.Layer> All {
		get { return __all; }
	}

	private static IList<TypeSafe.Layer> __all = new ReadOnlyCollection<TypeSafe.Layer>(new TypeSafe.Layer[] {
		new TypeSafe.Layer("Body", 8),
		new TypeSafe.Layer("Terrain", 9),
		new TypeSafe.Layer("Wheel", 10),
		new TypeSafe.Layer("Enemy", 11),
		new TypeSafe.Layer("Biker_Cage", 12),
		new TypeSafe.Layer("Enemy_Wheel", 13),
	});
}

#pragma warning restore 1591
