/*
 * Keeps the join button disabled when the panel opens and enables it once the typed room code has
 * enough characters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainMenu_ValidateJoinButton : MonoBehaviour
{
    [SerializeField] private Button _joinButton;
    [SerializeField] private TMP_InputField _inputField;

    public void CheckCodeValidation()
    {
        // A length of 5 disables the button; 6 or more enables it.
        if (_inputField.text.Length < 6)
            _joinButton.interactable = false;
        else
            _joinButton.interactable = true;
    }

    private void OnEnable()
    {
        _joinButton.interactable = false;
    }
}
