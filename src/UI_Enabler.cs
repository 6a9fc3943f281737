/*
 * Shows or hides a UI group by switching the Image and TMP_Text components found under this object
 * at Awake, while the GameObjects stay active.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_Enabler : MonoBehaviour
{
    private Image[] _images;
    private TMP_Text[] _texts;

    private void Awake()
    {
        _images = GetComponentsInChildren<Image>();
        _texts = GetComponentsInChildren<TMP_Text>();
    }

    public bool Enable
    {
        // Reads only the first image, so at least one Image must exist.
        get { return _images[0].enabled; }
        set
        {
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].enabled = value;
            }
            for (int i = 0; i < _texts.Length; i++)
            {
                _texts[i].enabled = value;
            }
        }
    }
}
