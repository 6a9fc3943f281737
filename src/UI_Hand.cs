/*
 * Lets the observer pick up to three hand cards and commit them. ClickCard toggles slot indexes,
 * ClickSend locks the choice, and GameManager polls SendCardReady and then reads GetHandID, which
 * empties the selection. Slot indexes address both _toggles and _hands, so the two arrays must
 * line up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_Hand : MonoBehaviour
{
    [SerializeField] private Card[] _hands;
    [SerializeField] private UI_ToggleCard[] _toggles;
    [SerializeField] private Button _buttonSend;
    [SerializeField] private UI_Enabler _enabler;

    /// <summary>
    /// Selected slot indexes in click order; the oldest is evicted first.
    /// </summary>
    private List<int> _selectedCard;
    private bool _locked;
    public bool SendCardReady
    {
        get { return _locked && _selectedCard.Count != 0; }
    }
    /// <summary>
    /// Returns the selection once and clears it; a second read returns null.
    /// </summary>
    public int[] GetHandID
    {
        get
        {
            if (SendCardReady)
            {
                int[] r = _selectedCard.ToArray();
                _selectedCard.Clear();
                return r;
            }
            return null;
        }
    }
    public bool Show
    {
        get { return _enabler.Enable; }
        set { _enabler.Enable = value; }
    }
    /// <summary>
    /// Counts hidden slots, which is how many cards the host must draw.
    /// </summary>
    public int NumberNeededCard
    {
        get {
            int result = 0;
            for (int i = 0; i < _hands.Length; i++)
            {
                if (_hands[i].IsFullHide)
                    result++;
            }
            return result;
        }
    }

    /// <summary>
    /// Clears the selection and accepts new clicks for a new turn.
    /// </summary>
    public void UnLock()
    { 
        UnToggleAll();
        _locked = false;
    }

    #region Button UI Methods

    public void UnToggleAll()
    {
        for (int i = 0; i < _toggles.Length; i++)
        {
            _toggles[i].Toggle = false;
        }
        _selectedCard.Clear();
        _buttonSend.interactable = false;
    }

    public void ClickCard(int index)
    {
        if (!_locked)
        {
            // si la carte est pas selectionné
            if (!_toggles[index].Toggle)
            {
                // si on en a déjà 3
                if (_selectedCard.Count == 3)
                {
                    // A fourth pick evicts the oldest: selection [2,0,4] plus 1 becomes [0,4,1].
                    _toggles[_selectedCard[0]].Toggle = false;
                    _selectedCard.RemoveAt(0);
                }
                // sinon on peut
                _toggles[index].Toggle = true;
                _selectedCard.Add(index);
                _buttonSend.interactable = true;
            }
            else
            {
                _toggles[index].Toggle = false;
                _selectedCard.Remove(index);

                if (_selectedCard.Count == 0)
                    _buttonSend.interactable = false;
            }
        }
    }

    public void ClickSend()
    {
        // Locking makes SendCardReady true if anything is selected.
        _locked = true;
    }

    #endregion

    public int[] PickFromHand(int[] handID)
    {
        UnToggleAll();
        int[] returnval = new int[handID.Length];
        for (int i = 0; i < returnval.Length; i++)
        {
            // Each slot's card ID is returned and the slot is emptied.
            returnval[i] = this._hands[handID[i]].ID;
            this._hands[handID[i]].PopOut();
        }
        return returnval;
    }

    public void DrawCard(int[] cardsID)
    {
        int begin = 0;
        for (int i = 0; i < _hands.Length; i++)
        {
            if (_hands[i].IsFullHide)
            {
                // Needs at least as many IDs as hidden slots; extra IDs are ignored.
                _hands[i].PopIn(cardsID[begin]);
                begin++;
            
            }
        
        }
    }

    #region Unity

    private void Awake()
    {
        _selectedCard = new();
    }

    private void Start()
    {
        // Starts locked, so no selection is possible before the first observer turn.
        _locked = true;
        UnToggleAll();
    }

    #endregion
}
