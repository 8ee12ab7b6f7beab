using UnityEngine;

/// <summary>
/// Music and jingles; the BackgroundSound prefab is kept across scenes by the main menu.
/// </summary>
public class BackgroundSoundController : MonoBehaviour
{
	public AudioClip mainMusic;
	public AudioClip gameMusic;
	public AudioClip startLevelSound;
	public AudioClip clearLevelSound;
	public AudioClip faildLevelSound;

	public void PlayMainSound()
	{
		PlayMusic(mainMusic);
	}

	public void PlayGameMusic()
	{
		PlayMusic(gameMusic);
	}

	public void PlayStartLevelSound()
	{
		audio.PlayOneShot(startLevelSound);
	}

	public void PlayClearLevelSound()
	{
		audio.PlayOneShot(clearLevelSound);
	}

	public void PlayFaildLevelSound()
	{
		audio.PlayOneShot(faildLevelSound);
	}

	// The looping music is not restarted when it already plays.
	void PlayMusic(AudioClip music)
	{
		if (audio.clip == music && audio.isPlaying)
			return;
		audio.clip = music;
		audio.loop = true;
		audio.Play();
	}
}
