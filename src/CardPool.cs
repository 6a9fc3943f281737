using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent singleton that builds the deck from its sprites and hands out card IDs without repeats
/// from a seeded generator, until a card is discarded.
/// </summary>
public class CardPool : MonoBehaviour
{
    public static CardPool Instance { get; private set; }
    public List<CardData> _cards;
    // Masks go with forms by index.
    [SerializeField] private Sprite[] _forms;
    [SerializeField] private Sprite[] _formMasks;
    [SerializeField] private Sprite[] _motifs;
    [SerializeField] private Sprite[] _colors;
    private List<int> _validIndexes;
    private ProceduralNumber _random;

    public int GetCard
    {
        get {
            int rand = _random.GetInt(_validIndexes.Count);
            int id = _validIndexes[rand];
            _validIndexes.RemoveAt(rand);
            return id;
        }
    }

    public void Discard(int id)
    {
        _validIndexes.Add(id);
    }

    public void SetSeed(int seed)
    {
        _random = new ProceduralNumber(seed);

        // Every card goes back, so equal seeds give equal draws on both clients.
        _validIndexes.Clear();
        for (int i = 0; i < _cards.Count; i++)
        {
            _validIndexes.Add(i);
        }
    }

    #region Unity

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        _validIndexes = new List<int>();

        // Each card's ID is its index in _cards, so both clients name a card by the same ID.
        _cards = new List<CardData>();
        for (int f = 0; f < _forms.Length; f++)
        {
            for (int m = 0; m < _motifs.Length; m++)
                _cards.Add(new CardData(_cards.Count, Card.CardType.Form_Motif, _forms[f], _formMasks[f], _motifs[m]));
            for (int c = 0; c < _colors.Length; c++)
                _cards.Add(new CardData(_cards.Count, Card.CardType.Form_Color, _forms[f], _formMasks[f], _colors[c]));
        }
    }

    #endregion
}
