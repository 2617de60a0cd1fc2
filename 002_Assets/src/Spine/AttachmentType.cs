/*
 * Names the five attachment kinds: region, bounding box, mesh, linked mesh and path.
 */
using System.Runtime.CompilerServices;

namespace Spine;

public enum AttachmentType
{
	Region, Boundingbox, Mesh, Linkedmesh, Path
}
