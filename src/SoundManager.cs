/*
 * Plays one of five scene-assigned AudioSources per call, keeping the day and night backgrounds
 * from overlapping.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds from the AudioSources set in the scene.
/// </summary>
public class SoundManager : MonoBehaviour {
	public AudioSource dayBackgroundSource;
	public AudioSource nightBackgroundSource;
	public AudioSource winSource;
	public AudioSource loseSource;
	public AudioSource battleStartSource;

	/// <summary>
	/// Passing false stops the day source and plays the night one. Passing the same value again
	/// only calls Play on the same source again.
	/// </summary>
	public void PlayBackgroundSound(bool isDay) {
		AudioSource playSource = isDay ? dayBackgroundSource : nightBackgroundSource;
		AudioSource stopSource = isDay ? nightBackgroundSource : dayBackgroundSource;
		stopSource.Stop();
		playSource.Play();
	}

	public void PlayWinSound() {
		winSource.Play();
	}

	public void PlayLoseSound() {
		loseSource.Play();
	}

	public void PlayBattleStartSound() {
		battleStartSource.Play();
	}
}
