/*
 * Shared asset holding the session's room name, host flag, current level, HP and this player's
 * role.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "GGJ assets/Special/GameProgress")]
public class GameProgress : ScriptableObject
{
    public string RoomName;
    public bool IsHost;
    public int CurrentLevel;
    public int CurrentHP;
    public PlayerRole MyRole;
}
