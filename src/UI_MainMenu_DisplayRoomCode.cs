/*
 * Each time the object is enabled, copies the room name from GameProgress into the label.
 */
using TMPro;
using UnityEngine;

public class UI_MainMenu_DisplayRoomCode : MonoBehaviour
{
    [SerializeField] private GameProgress _gameProgress;
    [SerializeField] private TMP_Text _text;
    private void OnEnable()
    {
        _text.text = _gameProgress.RoomName;
    }
}
