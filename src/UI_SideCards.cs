/*
 * Side panel showing the observer's chosen cards to both players. ShowPanel fills slots from the
 * front and empties the rest, and GetCardDisplayed returns the IDs of fully shown cards, which
 * GameManager sends back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_SideCards : MonoBehaviour
{
    [SerializeField] private Card[] _cards;

    public int[] GetCardDisplayed
    {
        get {
            List<int> result = new();
            for (int i = 0; i < _cards.Length; i++)
            {
                if (_cards[i].IsFullShow)
                    result.Add(_cards[i].ID);
            }
            return result.ToArray();
        }
    }

    public void ShowPanel(int[] cardsID)
    {
        for (int i = 0; i < _cards.Length; i++)
        {
            // With two IDs and three slots, slots 0 and 1 pop in and slot 2 pops out; IDs beyond
            // the slot count are ignored.
            if (i < cardsID.Length)
                _cards[i].PopIn(cardsID[i]);
            else
                _cards[i].PopOut();
        }
    }

    public void HidePanel()
    {
        for (int i = 0; i < _cards.Length; i++)
        {
            _cards[i].PopOut();
        }
    }

    #region Unity

    void Awake()
    {
        // The panel starts empty.
        HidePanel();
    }

    #endregion
}
