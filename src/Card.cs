/*
 * Shows one card's sprites and animates its scale in and out. SetCard fills the four images from
 * the CardPool entry for an ID, and shows the mask object only when a form mask sprite exists.
 * PopIn and PopOut only set a flag; each Update then moves a shared timer toward m_popTime or zero
 * and scales the card by the matching curve. Reversing mid-animation continues from the current
 * timer value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    public enum CardType
    {
        Form_Motif,
        Form_Color
    }

    [SerializeField] private Image _rendererColor = null;
    [SerializeField] private Image _rendererForm = null;
    [SerializeField] private Image _rendererMotif = null;
    [SerializeField] private Image _maskMotif = null;
    [SerializeField] private GameObject _maskObject = null;

    private Transform _transform = null;

    public float m_popTime = 0f;
    public AnimationCurve m_popIn = null;
    public AnimationCurve m_popOut = null;
    private float _currentTime = 0f;
    private bool _show = false;

    /// <summary>
    /// With m_popTime at 0, both this and IsFullHide hold from the start, so Update never animates
    /// and the scale is left unchanged.
    /// </summary>
    public bool IsFullShow => _currentTime >= m_popTime;
    public bool IsFullHide => _currentTime <= 0f;

    public int ID { get; private set; }

    public void SetCard(int cardID)
    {
        CardData card = CardPool.Instance._cards[cardID];

        ID = card.ID;
        _rendererColor.sprite = card.GetColor;
        _rendererForm.sprite = card.GetForm;
        _rendererMotif.sprite = card.GetMotif;
        _maskMotif.sprite = card.GetFormMask;

        if (_maskMotif.sprite != null)
        {
           _maskObject.SetActive(true);
        }
        else
        {
            _maskObject.SetActive(false);
        }
    }

    public void PopOut()
    {
        _show = false;
    }

    public void PopIn(int? cardID = null)
    {
        if (cardID != null)
        {
            SetCard((int)cardID);
        }

        _show = true;
    }

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    private void Update()
    {
        if (_show && !IsFullShow)
        {
            _currentTime += Time.deltaTime;
            // Example: with m_popTime 0.5, after 0.3 s the percent is 0.6, and that value is fed
            // to the curve.
            float percent = Mathf.Clamp01(_currentTime / m_popTime);
            _transform.localScale = Vector3.one * m_popIn.Evaluate(percent);

            if (percent == 1f)
            {
                // Snaps any overshoot, such as 0.52 down to 0.5, so a later pop-out starts from
                // the full time.
                _currentTime = m_popTime;
            }
        }
        else if(!_show && !IsFullHide)
        {
            _currentTime -= Time.deltaTime;
            float percent = Mathf.Clamp01(_currentTime / m_popTime);
            _transform.localScale = Vector3.one * m_popOut.Evaluate(percent);

            if (percent == 0f)
            {
                _currentTime = 0f;
            }
        }
    }
}
