/*
 * Lists the kinds of object the inspector navigator tells apart, with None as the default zero
 * value, and is marked serializable so it can be stored.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace Dalvinix.InspectorNavigator;

[Serializable]
public enum ObjectType { None, Asset, Instance, Folder, Scene, ProjectSettings, TextAssets, InspectorBreadcrumbs, AssetStoreAssetInspector }
