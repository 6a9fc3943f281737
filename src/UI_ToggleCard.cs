/*
 * Stores the selected flag as the active state of a background object; the getter uses
 * activeInHierarchy, so a hidden parent reads false.
 */
using UnityEngine;

public class UI_ToggleCard : MonoBehaviour
{
    [SerializeField] private GameObject _background;

    public bool Toggle
    {
        get { return _background.activeInHierarchy; }
        set { _background.SetActive(value); }
    }
}
