/*
 * Clears the input field each time this object is enabled.
 */
using TMPro;
using UnityEngine;

public class UI_MainMenu_ResetInput : MonoBehaviour
{
    [SerializeField] private TMP_InputField _text;

    private void OnEnable()
    {
        _text.text = "";
    }
}
