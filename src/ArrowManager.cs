using UnityEngine;

/// <summary>
/// Shows the arrow of one direction and takes the explorer's one pick after each unlock.
/// </summary>
public class ArrowManager : MonoBehaviour
{
    // One arrow per direction, indexed 0 to 3 like the drawn direction.
    [SerializeField] private GameObject[] _arrows;

    private bool _locked = true;
    private int? _output;

    /// <summary>
    /// A null direction hides every arrow.
    /// </summary>
    public void ShowArrow(int? direction)
    {
        for (int i = 0; i < _arrows.Length; i++)
        {
            _arrows[i].SetActive(i == direction);
        }
    }

    public void UnLockArrow()
    {
        _locked = false;
    }

    /// <summary>
    /// Hands a picked direction out once; false while there is none.
    /// </summary>
    public bool AsOutput(out int direction)
    {
        direction = _output.GetValueOrDefault();
        bool hasOutput = _output != null;
        _output = null;
        return hasOutput;
    }

    #region Button UI Methods

    public void ClickArrow(int direction)
    {
        // Locks again at once, so only the first click after an unlock counts.
        if (!_locked)
        {
            _locked = true;
            _output = direction;
        }
    }

    #endregion
}
