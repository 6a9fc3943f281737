using UnityEngine;

/// <summary>
/// Persistent singleton that plays each level's music and the game's sounds at one volume.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance;
    [SerializeField] private AudioSource _musicSource;
    [SerializeField] private AudioSource _soundSource;
    // Indexed by level.
    [SerializeField] private AudioClip[] _levelMusics;
    [SerializeField] private AudioClip[] _levelWinSounds;
    [SerializeField] private AudioClip _startGameSound;
    [SerializeField] private AudioClip _looseSound;
    [SerializeField] private AudioClip _winGameSound;

    public void setVolume(float volume)
    {
        _musicSource.volume = volume;
        _soundSource.volume = volume;
    }

    public float getVolume()
    {
        return _musicSource.volume;
    }

    public void PlayMusic(int level)
    {
        _musicSource.clip = _levelMusics[level];
        _musicSource.Play();
    }

    public void PlayWinSound(int level)
    {
        _soundSource.PlayOneShot(_levelWinSounds[level]);
    }

    public void PlayStartGameSound()
    {
        _soundSource.PlayOneShot(_startGameSound);
    }

    public void PlayLooseSound()
    {
        _soundSource.PlayOneShot(_looseSound);
    }

    public void PlayWinGameSound()
    {
        _soundSource.PlayOneShot(_winGameSound);
    }

    #region Unity

    void Awake()
    {
        // Kept across scenes; the copy in a reloaded menu scene removes itself.
        if (_instance != null)
        {
            Destroy(this);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    #endregion
}
