/*
 * Shows the level from GameProgress as "Day n/6", and rewrites the text only when the level
 * differs from the one shown.
 */
using TMPro;
using UnityEngine;

public class UI_JourneyLabel : MonoBehaviour
{
    [SerializeField] private GameProgress _progress;
    private int _intDisplayed;
    private TMP_Text _text;

    private void Awake()
    {
        _text = GetComponent<TMP_Text>();
    }

    private void Start()
    {
        // Starting at 0 means level 0 leaves the label's initial text in place.
        _intDisplayed = 0;
    }

    private void Update()
    {
        if (_intDisplayed != _progress.CurrentLevel)
        {
            _intDisplayed = _progress.CurrentLevel;
            _text.text = $"Day {_intDisplayed}/6";
        }
    }
}
