/*
 * Runs a two-role round as a state machine polled from Update: StartGame, ObserverTurn,
 * ExplorerTurn, then Succes or Fail, and EndGame after the last level. The host makes the random
 * choices (seed, drawn cards, correct direction, tile order) and broadcasts them by Photon RPC to
 * all clients, so every peer applies the same values; with Tool_FakeNetwork the same RPC methods
 * are called locally. RPC handlers only store data and raise trigger flags, which OnStateUpdate
 * consumes on a later frame to change state.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// When set, each state entry is logged.
    /// </summary>
    public bool m_displayDebugState;

    private PhotonView _photonView;
    [SerializeField] private GameProgress _gameProgress;
    [SerializeField] private GameSettings _gameSettings;

    private TileManager _tileManager;
    private ArrowManager _arrowManager;
    private UI_Hand _hand;
    private UI_SideCards _sideCard;
    private AudioManager _audioManager;
    [SerializeField] private GameObject _panelObserver;
    [SerializeField] private GameObject _panelExplorateur;
    private GameObject _panelWin;

    /// <summary>
    /// Roles come from the shared GameProgress asset, which Start sets.
    /// </summary>
    public bool IsExplorer { get { return _gameProgress.MyRole == PlayerRole.Explorater; } }
    public bool IsObserver { get { return _gameProgress.MyRole == PlayerRole.Observater; } }
    /// <summary>
    /// Valid only after SetupNewSeed has created _random.
    /// </summary>
    public int GetSeed { get { return _random.GetSeed; } }

    /// <summary>
    /// Values received by RPC, each paired with a trigger flag that OnStateUpdate clears when it
    /// acts on it.
    /// </summary>
    private int _exploratorMove;
    private bool _triggerExplorator;
    private int[] _observerMove;
    private bool _triggerObserver;
    private int? _goodDirection;
    private ProceduralNumber _random;
    /// <summary>
    /// Raised by SetupNewSeed; StartGame waits for it so tiles are drawn only from seeded pools.
    /// </summary>
    private bool _seedReady;
    private bool _triggerRestart;

    public enum State
    {
        StartGame,
        ObserverTurn,
        ExplorerTurn,
        Succes,
        Fail,
        EndGame
    }
    public State CurrentState { get { return _currentState; } }
    /// <summary>
    /// StartGame is enum value 0, so this field's default makes Start enter StartGame.
    /// </summary>
    private State _currentState;



    #region OnUpdate Unity

    void Awake()
    {
        _photonView = GetComponent<PhotonView>();
        _tileManager = FindObjectOfType<TileManager>();
        _arrowManager = FindObjectOfType<ArrowManager>();
        _panelWin = GameObject.Find("Panel_Win");
        _audioManager = FindObjectOfType<AudioManager>();
        _hand = FindObjectOfType<UI_Hand>();
        _sideCard = FindObjectOfType<UI_SideCards>();
    }

    void Start()
    {
        // Set Role
        if (!_gameSettings.Tool_RoleForcedByGameProgress)
            _gameProgress.MyRole = _gameProgress.IsHost ? PlayerRole.Observater : PlayerRole.Explorater;
        // Unless the tool keeps the preset role, the host observes and the other player explores;
        // only the observer sees the hand.
        _hand.Show = _gameProgress.MyRole == PlayerRole.Observater;
        _gameProgress.CurrentLevel = 0;
        _panelWin.SetActive(false);
        // Enter first State
        _seedReady = false;
        // Cleared before the first entry so StartGame waits for a fresh SetupNewSeed.
        OnStateEnter();
    }

    void Update()
    {
        OnStateUpdate();
    }

    #endregion

    /// <summary>
    /// The exit hook runs while the old state is still current, then the entry hook runs for the
    /// new one.
    /// </summary>
    private void TransitionToState(State newState)
    {
        OnStateExit();
        _currentState = newState;
        OnStateEnter();
    }

    #region State Machine

    #region State Enter

    void OnStateEnter()
    {
        if (m_displayDebugState)
            Debug.Log($"Entry to state {_currentState}");
        switch (_currentState)
        {
            case State.StartGame:
				{
                    // Setup level
                    _audioManager.PlayStartGameSound();
                    // Every new game, including one after a Fail, restarts at level 0.
                    _gameProgress.CurrentLevel = 0;
                    // The seed is chosen once, by the host or locally in fake-network mode, and
                    // applied on every client through SetupNewSeed.
                    if (_gameSettings.Tool_FakeNetwork)
                    {
                        SetupNewSeed(Random.Range(int.MinValue, int.MaxValue));
                    }
                    else if (_gameProgress.IsHost)
                    {
                        int newSeed = Random.Range(int.MinValue, int.MaxValue);
                        _photonView.RPC("SetupNewSeed", RpcTarget.All, newSeed);
                    }

                    // Init UI
                    if (_panelWin.activeInHierarchy)
                        _panelWin.SetActive(false);
                    _sideCard.HidePanel();

                    break;
                }
            case State.ObserverTurn:
                {
                    // draw next level on server
                    _audioManager.PlayMusic(_gameProgress.CurrentLevel);
                    // Only the host draws one card per empty hand slot and rolls the correct
                    // direction (0 to 3), then sends both so all clients hold the same values.
                    if (_gameProgress.IsHost)
                    {
                        int[] idDraw = new int[_hand.NumberNeededCard];
                        for (int i = 0; i < idDraw.Length; i++)
                            idDraw[i] = CardPool.Instance.GetCard;
                        // Send hand to all player
                        if (_gameSettings.Tool_FakeNetwork)
                        {
                            SendDrawCard(idDraw);
                            SendDirection(_random.GetInt(4));
                        }
                        else
                        {
                            _photonView.RPC("SendDrawCard", RpcTarget.All, idDraw);
                            _photonView.RPC("SendDirection", RpcTarget.All, _random.GetInt(4));
                        }
                    }
                    

                    // The explorer gets no hint arrow; the observer sees the correct direction and
                    // may pick cards again.
                    if (IsExplorer)
                    {
                        _arrowManager.ShowArrow(null);
                    }
                    else
                    {
                        _arrowManager.ShowArrow(_goodDirection);
                        _hand.UnLock();
                    }

                    break;
                }
            case State.ExplorerTurn:
				{
                    // Arrow manager
                    if (IsExplorer)
                    {
                        _arrowManager.UnLockArrow();
                    }
                    break;
                }
            case State.Succes:
                {
                    // The level rises before the end check: with MaxLevel 6, the sixth success
                    // makes it 6, so the tile is hidden instead of advanced.
                    _gameProgress.CurrentLevel++;
                    _audioManager.PlayWinSound(_gameProgress.CurrentLevel);

                    if (IsExplorer)
                    {
                        // The explorer is shown the correct direction after succeeding.
                        _arrowManager.ShowArrow(_goodDirection);
                    }

                    // Check end game
                    if (_gameProgress.CurrentLevel < _gameSettings.MaxLevel)
                        _tileManager.NextTile();
                    else
                        _tileManager.Loose();
                    // Cleared so the next round uses the value from a new SendDirection.
                    _goodDirection = null;
                    break;
                }
            case State.Fail:
                {
                    _audioManager.PlayLooseSound();
                    // Loose hides the tile; the Fail update waits for that transition before
                    // restarting.
                    _tileManager.Loose();
                    break;
                }
            case State.EndGame:
                {
                    _panelWin.SetActive(true);
                    _audioManager.PlayWinGameSound();
                    break;
                }
            default:
                {
                    Debug.LogWarning($"GameManager ERROR the State {_currentState} is not implemented in OnStateEnter()");
                    break;
                }
        }
    }

    #endregion

    #region State Update

    void OnStateUpdate()
    {
        switch (_currentState)
        {
            case State.StartGame:
                {
                    // The exit hook of StartGame draws tiles, so it must run only after
                    // SetupNewSeed has seeded TilePool.
                    if (_seedReady)
                    {
                        _seedReady = false;
                        TransitionToState(State.ObserverTurn);
                    }
                    break;
                }
            case State.ObserverTurn:
                {
                    // Reading GetHandID clears the selection, so SendCardReady turns false and the
                    // move is sent once.
                    if (_hand.SendCardReady)
                    {
                        if (_gameSettings.Tool_FakeNetwork)
                        {
                            SendObserverMove(_hand.GetHandID);
                        }
                        else
                        {
                            _photonView.RPC("SendObserverMove", RpcTarget.All, _hand.GetHandID);
                        }
                    }

                    // Set by SendObserverMove on every client; the chosen hand slots become card
                    // IDs shown on the side panel.
                    if (_triggerObserver)
                    {
                        _triggerObserver = false;
                        _sideCard.ShowPanel(_hand.PickFromHand(_observerMove));
                        TransitionToState(State.ExplorerTurn);
                    }

                    // tools besoin 1 joueur
                    else if (_gameSettings.Tool_SkipTurnTools)
                    {
                        // Single-player tool: O skips the observer turn, only on frames without a
                        // received move.
                        if (Input.GetKeyDown(KeyCode.O))
                        {
                            Debug.Log("Override Observer Turn");
                            TransitionToState(State.ExplorerTurn);
                        }
                    }
                    break;
                }
            case State.ExplorerTurn:
				{
                    int directionSelected;
                    // A direction picked on the arrows is broadcast so every peer judges the same
                    // move.
                    if (_arrowManager.AsOutput(out directionSelected))
                    {
                        if (_gameSettings.Tool_FakeNetwork)
                        {
                            SendExploraterMove(directionSelected);
                        }
                        else
                        {
                            _photonView.RPC("SendExploraterMove", RpcTarget.All, directionSelected);
                        }
                    }

                    if (_triggerExplorator)
                    {
                        _triggerExplorator = false;
                        // Comparing an int with the nullable direction is false when the direction
                        // is null, which leads to Fail.
                        if(_exploratorMove == _goodDirection)
                            TransitionToState(State.Succes);
                        else
                            TransitionToState(State.Fail);
                    }

                    // tools besoin de 2 joueurs
                    if (_gameSettings.Tool_SkipTurnTools)
                    {
                        // Debug tool: E forces a success.
                        if (Input.GetKeyDown(KeyCode.E))
                        {
                            Debug.Log("Override Explorer Turn");
                            TransitionToState(State.Succes);
                        }
                    }
                    break;
                }
            case State.Succes:
                {
                    // Waits for the tile slide to finish; below MaxLevel play continues, otherwise
                    // the game is won.
                    if (!_tileManager.IsTransitionning)
                    {
                        if (_gameProgress.CurrentLevel < _gameSettings.MaxLevel)
                            TransitionToState(State.ObserverTurn);
                        else
                            TransitionToState(State.EndGame);
                    }
                    break;
                }
            case State.Fail:
                {
                    // After the losing transition the whole game restarts with a new seed and
                    // level 0.
                    if (!_tileManager.IsTransitionning)
                        TransitionToState(State.StartGame);
                    break;
                }
            case State.EndGame:
                {
                    // Raised locally by Restart or by SendRestart from the other peer.
                    if (_triggerRestart)
                    {
                        _triggerRestart = false;
                        TransitionToState(State.StartGame);
                    }
                    break;
                }
            default:
                {
                    Debug.LogWarning($"GameManager ERROR the State {_currentState} is not implemented in OnStateUpdate()");
                    break;
                }
        }
    }

    #endregion

    #region State Exit

    void OnStateExit()
    {
        switch (_currentState)
        {
            case State.StartGame:
                {
                    // On leaving StartGame the host draws MaxLevel distinct tile indexes from the
                    // seeded TilePool and sends them to all clients.
                    if (_gameProgress.IsHost || _gameSettings.Tool_FakeNetwork)
                    {
                        int[] tiles = TilePool.Instance.GetIndexes;
                        if (_gameSettings.Tool_FakeNetwork)
                        {
                            SendDrawTile(tiles);
                        }
                        else
                        {
                            _photonView.RPC("SendDrawTile", RpcTarget.All, tiles);
                        }
                    }
                    break;
                }
            case State.Succes:
                {
                    // Cards shown on the side panel return to CardPool before the next turn or the
                    // end screen.
                    int[] discarded = _sideCard.GetCardDisplayed;
                    for (int i = 0; i < discarded.Length; i++)
                    {
                        CardPool.Instance.Discard(discarded[i]);

                    }
                    _sideCard.HidePanel();
                    break;
                }
            case State.ObserverTurn:
                {
                    break;
                }
            case State.ExplorerTurn:
                {
                    break;
                }
            case State.Fail:
                {
                    break;
                }
            case State.EndGame:
                {
                    break;
                }
            default:
                {
                    Debug.LogWarning($"GameManager ERROR the State {_currentState} is not implemented in OnStateExit()");
                    break;
                }
        }
    }

    #endregion

    #endregion

    #region RPC FUNCTION

    /*** ALL ***/
    [PunRPC]
    public void SendObserverMove(int[] cardID)
    {
        // Holds hand slot indexes, not card IDs; PickFromHand converts them.
        _triggerObserver = true;
        _observerMove = cardID;
    }

    [PunRPC]
    public void SendExploraterMove(int direction)
    {
        // Stores the chosen direction for the ExplorerTurn update to compare.
        _triggerExplorator = true;
        _exploratorMove = direction;
    }

    [PunRPC]
    public void SetupNewSeed(int seed)
    {
        // One shared seed feeds a System.Random whose next three draws seed the game RNG, CardPool
        // and TilePool in this fixed order, so every client derives the same three sub-seeds.
        _seedReady = true;
        Debug.Log("Seeded");
        System.Random sharedSeed = new System.Random(seed);
        // Setup the seed of each singleton
        _random = new ProceduralNumber(sharedSeed.Next(int.MinValue, int.MaxValue));
        CardPool.Instance.SetSeed(sharedSeed.Next(int.MinValue, int.MaxValue));
        TilePool.Instance.SetSeed(sharedSeed.Next(int.MinValue, int.MaxValue));
    }

    [PunRPC]
    public void SendDrawCard(int[] cardsID)
    {
        // Fills the empty hand slots in order with the broadcast card IDs.
        _hand.DrawCard(cardsID);
    }
    [PunRPC]
    public void SendDrawTile(int[] tilesID)
    {
        // This also starts the tile transition that shows the first tile.
        _tileManager.SetTilesID(tilesID);
    }

    [PunRPC]
    public void SendDirection(int direction)
    {
        _goodDirection = direction;
    }

    #endregion

    #region GoBack To Photon

    public override void OnLeftRoom()
    {
        // Leaving the room returns to the first scene in the build list.
        SceneManager.LoadScene(0);
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    public override void OnPlayerEnteredRoom(Player other)
    {
        Debug.Log("Player join the game");
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Debug.Log("Player leave the game");
    }
    #endregion

    public void Restart()
    {
        // Restarts locally and tells the other peer; the flag is read only while in EndGame.
        _triggerRestart = true;
        _photonView.RPC("SendRestart", RpcTarget.Others);
    }

    [PunRPC]
    public void SendRestart()
    {
        // The peer accepts a restart only while on the end screen, and hides the win panel.
        if (_currentState == State.EndGame)
        {
            _triggerRestart = true;
            if (_panelWin.activeInHierarchy)
                _panelWin.SetActive(false);
        }
    }
}
