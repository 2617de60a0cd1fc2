// Generated
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

/// <summary>
/// Holds sorting layers as static read-only data; no instance is ever created.
/// </summary>
[SuppressMessage("ReSharper", "CheckNamespace")]
public sealed class SRSortingLayers {
	#region Constants

	private const string _tsInternal = "1.1.1-Unity5";

	#endregion

	#region Constructors

	/// <summary>
	/// Private so that no instance can be made from outside; every member is static.
	/// </summary>
	private SRSortingLayers() {}

	#endregion

	#region Properties

	/// <summary>
	/// Each property reads a fixed slot of __all, so slot 0 must stay the "Background" entry;
	/// reordering the array without changing these indices returns the wrong layer.
	/// </summary>
	public static TypeSafe.SortingLayer Background {
		get { return __all[0]; }
	}
	public static TypeSafe.SortingLayer Default {
		get { return __all[1]; }
	}
	public static TypeSafe.SortingLayer Car {
		get { return __all[2]; }
	}
	public static TypeSafe.SortingLayer Foreground {
		get { return __all[3]; }
	}
	public static TypeSafe.SortingLayer Dialog {
		get { return __all[4]; }
	}
	public static TypeSafe.SortingLayer Mascot {
		get { return __all[5]; }
	}

	/// <summary>
	/// Callers get the same shared list each time; it is a ReadOnlyCollection, so calling Add or
	/// Remove through it throws NotSupportedException.
	/// </summary>
	public static IList<TypeSafe.SortingLayer> All {
		get { return __all; }
	}

	#endregion

	#region Fields

	/// <summary>
	/// The order of entries here sets the indices the properties above use; for example, Car is at
	/// position 2.
	/// </summary>
	private static IList<TypeSafe.SortingLayer> __all = new ReadOnlyCollection<TypeSafe.SortingLayer>(new TypeSafe.SortingLayer[] {
		new TypeSafe.SortingLayer("Background", 558015739),
		new TypeSafe.SortingLayer("Default", 0),
		new TypeSafe.SortingLayer("Car", 310426867),
		new TypeSafe.SortingLayer("Foreground", 1916862021),
		new TypeSafe.SortingLayer("Dialog", -1525011407),
		new TypeSafe.SortingLayer("Mascot", -1502615339),
	});

	#endregion
}

/// <summary>
/// Holds tag names as string constants, plus a list of all of them.
/// </summary>
[SuppressMessage("ReSharper", "CheckNamespace")]
public sealed class SRTags {
	#region Constants

	private const string _tsInternal = "1.1.1-Unity5";

	public const string Untagged = "Untagged";
	public const string Respawn = "Respawn";
	public const string Finish = "Finish";
	public const string EditorOnly = "EditorOnly";
	public const string MainCamera = "MainCamera";
	public const string Player = "Player";
	public const string GameController = "GameController";
	public const string coin = "coin";
	/// <summary>
	/// "finish" and "Finish" are different strings and both are kept, so a string comparison must
	/// use the exact case.
	/// </summary>
	public const string finish = "finish";
	public const string mud = "mud";
	public const string Enemy = "Enemy";
	public const string Biker = "Biker";
	public const string menu = "menu";
	public const string fire = "fire";
	public const string cement = "cement";
	public const string bomb = "bomb";
	/// <summary>
	/// The identifier replaces the space with an underscore, but the value keeps the space.
	/// </summary>
	public const string zombie_g = "zombie g";
	public const string zombie_p = "zombie p";
	public const string agent = "agent";
	public const string water = "water";
	public const string lava = "lava";
	public const string hp_pot = "hp pot";
	public const string Main_ground = "Main ground";
	public const string Targetable = "Targetable";
	public const string Rail = "Rail";

	#endregion

	#region Constructors

	private SRTags() {}

	#endregion

	#region Properties

	public static IList<string> All {
		get { return __all; }
	}

	#endregion

	#region Fields

	/// <summary>
	/// Lists each constant above once, in declaration order; like the layer list, it is read-only.
	/// </summary>
	private static IList<string> __all = new ReadOnlyCollection<string>(new string[] {
		Untagged,
		Respawn,
		Finish,
		EditorOnly,
		MainCamera,
		Player,
		GameController,
		coin,
		finish,
		mud,
		Enemy,
		Biker,
		menu,
		fire,
		cement,
		bomb,
		zombie_g,
		zombie_p,
		agent,
		water,
		lava,
		hp_pot,
		Main_ground,
		Targetable,
		Rail,
	});

	#endregion
}

#pragma warning restore 1591
