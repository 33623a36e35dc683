/*
 * Keeps one persistent object that plays the music and the sounds. The first instance registers
 * itself as Instance and survives scene loads, and starts the menu music. Any later copy destroys
 * itself. The volumes start from what OptionsManager stores (0 to 10, default 2).
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region Variables

    public static AudioManager Instance { get; private set; }  //Singleton.

    public AudioSource musicSource;     //Loops the music.
    public AudioSource soundSource;     //Plays the sounds once.
    public AudioClip[] clips;           //Music and sounds, found by name.

    #endregion

    private void Awake()
    {
        //Singleton implemented.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);

            musicSource.volume = PlayerPrefs.GetInt("MusicVolume", 2) / 10f;
            soundSource.volume = PlayerPrefs.GetInt("SoundVolume", 2) / 10f;
            ChangeMusic("menu");
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays the music clip of that name on musicSource, looping.
    /// </summary>
    public void ChangeMusic(string clipName)
    {
        musicSource.clip = System.Array.Find(clips, c => c.name == clipName);
        musicSource.loop = true;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the sound clip of that name once on soundSource.
    /// </summary>
    public void PlayOnce(string clipName)
    {
        soundSource.PlayOneShot(System.Array.Find(clips, c => c.name == clipName));
    }
}
