/*
 * Plays the game's sound effects and music from AudioSources assigned to this object. Fades run as
 * coroutines that change volume by Time.deltaTime each frame, so a fade between 0 and 1 takes
 * about one second of scaled time. StartGameRunningAudios plays the start sound and then the main
 * song, and StopGameRunningAudios fades out the song and the background noise.
 */
using UnityEngine;
using System.Collections;

public class AudioController : MonoBehaviour
{
	private static AudioController m_instance;

	public AudioSource personDeath;
	public AudioSource menuSong;
	public AudioSource backgroundNoise;
	public AudioSource playingSong;
	public AudioSource treatmentStarted;
	public AudioSource treatmentFinished;
	public AudioSource startGame;
	public AudioSource stageVictory;
	public AudioSource stageLoss;
	public AudioSource tabOpenClose;

	public static AudioController instance
    {
    	get
    	{
    		if(m_instance == null)
    			m_instance = FindObjectOfType<AudioController>();
    		return m_instance;
    	}
    }

	void Start ()
	{
		
	}

	/// <summary>
	/// The last step can take volume below zero, so it is set to zero before the source stops.
	/// </summary>
	private IEnumerator FadeOutAudioRoutine(AudioSource p_audio)
	{
		while(p_audio.volume > 0)
		{
			p_audio.volume -= Time.deltaTime;
			yield return null;
		}
		p_audio.volume = 0;
		p_audio.Stop();

	}

	private IEnumerator FadeInAudioRoutine(AudioSource p_audio)
	{
		p_audio.volume = 0;
		p_audio.Play();
		while(p_audio.volume < 1)
		{
			p_audio.volume += Time.deltaTime;
			yield return null;
		}
		p_audio.volume = 1;
	}

	public void PauseVolume()
	{
		backgroundNoise.volume = 0.2f;
		playingSong.volume = 0.2f;
	}

	public void NormalVolume()
	{
		backgroundNoise.volume = 1.0f;
		playingSong.volume = 1.0f;
	}

	public void MuteAudio()
	{
		// GetComponentsInChildren also covers sources on this object but skips those on inactive
		// GameObjects.
		foreach(AudioSource aud in GetComponentsInChildren<AudioSource>())
			aud.mute = true;
	}

	public void UnmuteAudio()
	{
		foreach(AudioSource aud in GetComponentsInChildren<AudioSource>())
			aud.mute = false;
	}

	public void PersonDeath()
	{
		// Skipped while already playing, so several deaths close together do not restart the
		// sound.
		if(!personDeath.isPlaying)
			personDeath.Play();
	}

	public void PersonStartedTreatment()
	{
		treatmentStarted.Play();
	}

	public void PersonFinishedTreatment()
	{
		treatmentFinished.Play();
	}

	public void FadeInMenuSong()
	{
		StartCoroutine(FadeInAudioRoutine(menuSong));
	}

	public void FadeOutMenuSong()
	{
		StartCoroutine(FadeOutAudioRoutine(menuSong));
	}

	public void FadeOutBackgroundNoise()
	{
		StartCoroutine(FadeOutAudioRoutine(backgroundNoise));
	}

	public void FadeInBackgroundNoise()
	{
		StartCoroutine(FadeInAudioRoutine(backgroundNoise));
	}

	public void FadeOutPlayingSong()
	{
		StartCoroutine(FadeOutAudioRoutine(playingSong));
	}

	public void StartGameRunningAudios()
	{
		StartCoroutine(GameRunningAudios());
	}

	public void StopGameRunningAudios()
	{
		FadeOutBackgroundNoise();
		FadeOutPlayingSong();
	}

	public void StageOver(bool p_victory)
	{
		playingSong.Stop();
		if(p_victory)
			stageVictory.Play();
		else
			stageLoss.Play();
	}

	/// <summary>
	/// Waits frame by frame until the start sound ends, then plays the song at full volume.
	/// </summary>
	private IEnumerator GameRunningAudios()
	{
		startGame.Play();
		while(startGame.isPlaying)
			yield return null;

		playingSong.volume = 1f;
		playingSong.Play();
	}

	public void TabOpenClose()
	{
		tabOpenClose.Play();
	}
}
