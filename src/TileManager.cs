/*
 * Shows the current level tile and animates the change between tiles. SetTilesID, NextTile and
 * Loose each start a transition; Update slides this object along the TileOffsetTransition offset,
 * and at the curve's midpoint destroys the old tile and, unless hidden, spawns the prefab at the
 * next index from TilePool. IsTransitionning stays true until the curve reaches 1, and GameManager
 * polls it before changing state.
 */
using UnityEngine;

public class TileManager : MonoBehaviour
{
    public float m_transitionTime;
    public AnimationCurve m_transitionCurve;

    [SerializeField] private GameProgress _gameProgress;
    [SerializeField] private GameSettings _gameSettings;
    [SerializeField] private Transform _parent;
    /// <summary>
    /// Scene-placed tile, destroyed in Start; later it holds the spawned instance.
    /// </summary>
    [SerializeField] private GameObject _currentTile;

    private Transform _transform, _offsetTransition;
    private bool _hideNext;
    private float _currentTransitionTime;
    private Vector3[] _startTilePosition;
    private int[] _tilesID;
    private int _currentIndex;
    /// <summary>
    /// Makes SetTile run once per transition.
    /// </summary>
    public bool _swap;
    public bool IsTransitionning { get; private set; }

    private void SetTile()
    {
        // Destroy previous tile
        if (_currentTile != null)
        {
            Destroy(_currentTile);
            _currentTile = null;
        }

        // Instacia new tile
        if (!_hideNext)
        {
            // The index comes from the broadcast list, so each client spawns the same prefab.
            _currentTile = Instantiate(TilePool.Instance.m_tiles[_tilesID[_currentIndex]], _parent.position, _parent.rotation, _parent);
        }
    }



    public void NextTile()
    {
        // The next tile is hidden once the level has passed MaxLevel.
        _hideNext = _gameProgress.CurrentLevel > _gameSettings.MaxLevel;
        _currentIndex++;
        _currentTransitionTime = 0;
        IsTransitionning = true;
        _swap = false;
    }
    public void Loose()
    {
        _hideNext = true;
        _currentTransitionTime = 0;
        IsTransitionning = true;
        _swap = false;
    }

    public void SetTilesID(int[] tilesID)
    {
        _tilesID = tilesID;
        _currentIndex = 0;
        _hideNext = false;
        // Starting at half the duration means, with a linear curve, the swap happens on the first
        // frame and the first tile slides in from the offset.
        _currentTransitionTime = m_transitionTime * 0.5f;
        IsTransitionning = true;
        _swap = false;
    }

    private void Update()
    {
        if (IsTransitionning)
        {
            _currentTransitionTime += Time.deltaTime;
            float t = m_transitionCurve.Evaluate( Mathf.Clamp01(_currentTransitionTime / m_transitionTime));

            // The phase shift maps t 0 to the midpoint between offset and its negation, t just
            // under 0.5 to -offset, t 0.5 to +offset and t 1 back to the midpoint; the tile swap
            // happens at that jump.
            _transform.position = Vector3.Lerp( _offsetTransition.position, -_offsetTransition.position, Mathf.Repeat(t + 0.5f, 1));

            if (t >= 0.5f && !_swap)
            {
                _swap = true;
                SetTile();
            }

            // Ends only when the curve value is exactly 1, so the curve must end at 1.
            if (t == 1)
            {
                IsTransitionning = false;
            }
        }
    }


    #region Unity

    void Awake()
    {
        _transform = GetComponent<Transform>();
        _offsetTransition = GameObject.Find("TileOffsetTransition").transform;
    }

    void Start()
    {
        Destroy(_currentTile);
    }

    #endregion
}
