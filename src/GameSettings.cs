/*
 * Tuning asset: room size, number of levels to win, and debug toggles for skipping turns, running
 * without network and keeping a preset role.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(menuName = "GGJ assets/Special/GameSettings")]
public class GameSettings : ScriptableObject
{
    public byte MaxPlayersPerRoom;
    public int MaxLevel;
    
    public bool Tool_SkipTurnTools;
    public bool Tool_FakeNetwork;
    public bool Tool_RoleForcedByGameProgress;
}
