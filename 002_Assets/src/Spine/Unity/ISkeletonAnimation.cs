/*
 * Declares a component that exposes its skeleton, runs LateUpdate and raises three events whose
 * handlers receive an ISkeletonAnimation through UpdateBonesDelegate.
 */
using System.Runtime.CompilerServices;

namespace Spine.Unity;
using Skeleton = Spine.Skeleton;

public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);

public interface ISkeletonAnimation
{
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;

	void LateUpdate();

	Skeleton Skeleton { get; }
}
