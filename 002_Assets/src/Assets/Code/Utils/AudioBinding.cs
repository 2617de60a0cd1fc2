/*
 * Plays one clip on its AudioSource and hands itself back through release shortly after the clip
 * or the given duration ends. All timing uses unscaled time. FixedUpdate turns the fade times into
 * a volume each physics step, and reset clears them and looping before reuse.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;

namespace Assets.Code.Utils {
public class AudioBinding : MonoBehaviour {
	public AudioSource audioSource;
	private const float setExponent = 1.660964f;
	private const float getExponent = 1 / setExponent;
	
	public Action<AudioBinding> release;
	
	float fadeInDuration, fadeOutDuration, endTime, startTime;
	float maxVolume;

	/// <summary>
	/// Pooled bindings outlive scene loads, so a sound still playing is not cut off and its pool
	/// entry stays valid.
	/// </summary>
	void Awake() => DontDestroyOnLoad(this);

	public void play(Audio audio) {
		var clip = audio.clip;
		var length = clip.length;
		startTime = Time.unscaledTime;
		endTime = Time.unscaledTime + length;
		audioSource.volume = maxVolume = audio.volume;
		audioSource.clip   = clip;
		audioSource.Play();

		// Finishing 0.1 seconds after the clip's end lets playback complete before the clip is
		// cleared and the binding released.
		ASync.WithDelay(length + 0.1f, finish, null, TimeScale.Realtime);
	}
	
	public void play(AudioWithFade audio, float duration) {
		var clip = audio.clip;
		fadeInDuration = audio.fadeInDuration;
		fadeOutDuration = audio.fadeOutDuration;
		startTime = Time.unscaledTime;
		endTime = Time.unscaledTime + duration;
		audioSource.volume = maxVolume = audio.volume;
		audioSource.clip   = clip;
		if (audio.startAtRandomAndLoop) {
			audioSource.time = UnityEngine.Random.value * clip.length;
			audioSource.loop = true;
		}
		// Sets the starting fade volume before Play; with a fade-in, elapsed time is zero, so
		// playback starts silent instead of at full volume.
		FixedUpdate();
		audioSource.Play();
		ASync.WithDelay(duration + 0.1f, finish, null, TimeScale.Realtime);
	}

	/// <summary>
	/// Fade in and fade out effect.
	/// </summary>
	void FixedUpdate() {
		if (fadeOutDuration != 0 || fadeInDuration != 0) {
			var volume = 1F;
			if (fadeOutDuration != 0)
				volume = Mathf.Min(volume, (endTime - Time.unscaledTime) / fadeOutDuration);
			if (fadeInDuration != 0)
				volume = Mathf.Min(volume, (Time.unscaledTime - startTime) / fadeInDuration);
			// The fade's share, raised to setExponent, of maxVolume: 0 to maxVolume and back. Example:
			// fadeOutDuration 2 with 1 second left and maxVolume 0.8 gives 0.5 raised to setExponent,
			// times 0.8.
			audioSource.volume = maxVolume * Mathf.Pow(Mathf.Clamp01(volume), setExponent);
		}
	}

	void finish() {
		audioSource.clip = null;
		audioSource.Stop();
		release(this);
	}

	public void reset() {
		audioSource.loop = false;
		fadeInDuration = fadeOutDuration = 0;
	}
}
}
