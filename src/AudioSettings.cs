/*
 * Links a UI slider to the scene's AudioManager: Start sets the slider from the current volume,
 * and SetVolume forwards slider changes back.
 */
using UnityEngine;

public class AudioSettings : MonoBehaviour
{
    private AudioManager _audioManager;
    public void SetVolume(float volume)
    {
        _audioManager.setVolume(volume);
    }

    #region Unity

    void Awake()
    {
        _audioManager = FindObjectOfType<AudioManager>();
    }

    void Start()
    {
        GetComponent<UnityEngine.UI.Slider>().value = _audioManager.getVolume();
    }

    #endregion

}
