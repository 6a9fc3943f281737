/// <summary>
/// The host observes and hints, the player who joins explores.
/// </summary>
public enum PlayerRole
{
    Observater,
    Explorater
}
