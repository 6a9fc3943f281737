using UnityEngine;

/// <summary>
/// One card of the deck: a form with either a motif, clipped by the form's mask, or a colour.
/// </summary>
public class CardData
{
    public int ID { get; private set; }
    public Card.CardType Type { get; private set; }

    private Sprite _form;
    private Sprite _formMask;
    // The motif of a Form_Motif card or the colour of a Form_Color card.
    private Sprite _detail;

    public Sprite GetForm { get { return _form; } }
    public Sprite GetFormMask { get { return Type == Card.CardType.Form_Motif ? _formMask : null; } }
    public Sprite GetMotif { get { return Type == Card.CardType.Form_Motif ? _detail : null; } }
    public Sprite GetColor { get { return Type == Card.CardType.Form_Color ? _detail : null; } }

    public CardData(int id, Card.CardType type, Sprite form, Sprite formMask, Sprite detail)
    {
        ID = id;
        Type = type;
        _form = form;
        _formMask = formMask;
        _detail = detail;
    }
}
