/*
 * Declares a single parameterless Update for objects that are stepped by a caller.
 */
namespace Spine;

public interface IUpdatable
{
	void Update();
}
