// Plain stand-in for Photon Realtime's room and player types.
namespace Photon.Realtime
{
    public class Player
    {
    }

    public class Room
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
    }

    public class RoomOptions
    {
        public byte MaxPlayers { get; set; }
    }

    public enum DisconnectCause
    {
        ClientTimeout
    }
}
