namespace Spine;

/// <summary>
/// The interface for all timelines.
/// </summary>
public interface Timeline
{
	/// <summary>
	/// Applies this timeline to the skeleton.
	/// </summary>
	/// <param name="skeleton">The skeleton the timeline is being applied to. This provides access to the bones, slots, and other skeleton components the timeline may change.</param>
	/// <param name="lastTime">The time this timeline was last applied. Timelines such as <see cref="Spine.EventTimeline"/> trigger only at specific times rather than every frame.
	/// In that case, the timeline triggers everything between <c>lastTime</c> (exclusive) and <c>time</c> (inclusive).</param>
	/// <param name="time">The time within the animation. Most timelines find the key before and the key after this time so they can interpolate between the keys.</param>
	/// <param name="events">If any events are fired, they are added to this list. Can be null to ignore firing events or if the timeline does not fire events.</param>
	/// <param name="alpha">
	/// 0 applies the current or setup values.
	/// 1 applies the timeline values.
	/// Between 0 and 1 applies values between the current or setup values and the timeline values. By adjusting<code> alpha</code> over time, an animation can be mixed in or out.
	/// <code>alpha</code>can also be useful to apply animations on top of each other (layering).
	/// </param>
	void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> events, float alpha);
}
