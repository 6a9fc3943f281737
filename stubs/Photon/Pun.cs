// Plain stand-in for Photon PUN on this one device: an in-process room list takes the Photon Cloud's
// place, no server is rebuilt. Callbacks go to enabled MonoBehaviourPunCallbacks on the next frame; what
// goes to the other device is logged. OtherDevice holds the few calls by which a host plays that device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnLeftRoom() { }
    }

    public class PhotonView : MonoBehaviour
    {
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // All runs here at once, as PUN does.
            if (target == RpcTarget.All)
                Run(methodName, parameters);
            // Others, and the copy of All, only go to the log here, and only while the room holds
            // more than one player, where PUN sends them to the other clients over the network.
            PhotonNetwork.ToOther($"RPC {methodName}({string.Join(" ", parameters.Select(Format))})");
        }

        internal void Run(string methodName, object[] parameters)
        {
            foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo method = script.GetType().GetMethod(methodName);
                if (method?.GetCustomAttribute<PunRPC>() != null)
                {
                    method.Invoke(script, parameters);
                    return;
                }
            }
        }

        private static string Format(object value) => value is int[] list ? string.Join(",", list) : value.ToString();
    }

    public static class PhotonNetwork
    {
        private static readonly Dictionary<string, Room> _rooms = new();
        private static List<Action> _callbacks = new();

        public static bool AutomaticallySyncScene { get; set; }
        public static string GameVersion { get; set; }
        public static bool IsConnected { get; private set; }
        public static Room CurrentRoom { get; private set; }

        public static bool ConnectUsingSettings()
        {
            Later(() => IsConnected = true, c => c.OnConnectedToMaster());
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!IsConnected || CurrentRoom != null || _rooms.ContainsKey(roomName))
                return false;
            Enter(_rooms[roomName] = new Room { Name = roomName, MaxPlayers = roomOptions.MaxPlayers });
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            if (!IsConnected || CurrentRoom != null)
                return false;
            if (_rooms.TryGetValue(roomName, out Room room) && room.PlayerCount < room.MaxPlayers)
                Enter(room);
            else
                Later(null, c => c.OnJoinRoomFailed(room == null ? (short)32758 : (short)32765, room == null ? "Game does not exist" : "Game full"));
            return true;
        }

        public static bool LeaveRoom()
        {
            if (CurrentRoom != null && --CurrentRoom.PlayerCount == 0)
                _rooms.Remove(CurrentRoom.Name);
            CurrentRoom = null;
            Later(null, c => c.OnLeftRoom());
            return true;
        }

        public static void LoadLevel(string levelName)
        {
            // This stub loads the scene at once and in place, where PUN's LoadLevel loads it
            // asynchronously; the other device only gets a log line.
            SceneManager.LoadScene(levelName);
            ToOther("LoadLevel " + levelName);
        }

        private static void Enter(Room room)
        {
            room.PlayerCount++;
            CurrentRoom = room;
            Later(null, c => c.OnJoinedRoom());
        }

        internal static void ToOther(string message)
        {
            if (CurrentRoom?.PlayerCount > 1)
                Debug.Log("-> other device: " + message);
        }

        /// <summary>The state changes on the next frame, then the callback goes to every listener.</summary>
        internal static void Later(Action change, Action<MonoBehaviourPunCallbacks> callback)
        {
            _callbacks.Add(() =>
            {
                change?.Invoke();
                foreach (MonoBehaviourPunCallbacks listener in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
                {
                    if (listener != null && listener.enabled)
                        callback(listener);
                }
            });
        }

        internal static void Dispatch()
        {
            List<Action> due = _callbacks;
            _callbacks = new();
            due.ForEach(call => call());
        }

        internal static void Reset()
        {
            _rooms.Clear();
            _callbacks.Clear();
            IsConnected = false;
            CurrentRoom = null;
        }

        internal static void OpenRoom(string roomName) => _rooms[roomName] = new Room { Name = roomName, MaxPlayers = 2, PlayerCount = 1 };

        internal static void Drop() => Later(() => { IsConnected = false; CurrentRoom = null; }, c => c.OnDisconnected(DisconnectCause.ClientTimeout));
    }

    /// <summary>The other device, as the host plays it.</summary>
    public static class OtherDevice
    {
        public static void OpensRoom(string roomName) => PhotonNetwork.OpenRoom(roomName);

        public static void EntersRoom()
        {
            PhotonNetwork.CurrentRoom.PlayerCount++;
            PhotonNetwork.Later(null, c => c.OnPlayerEnteredRoom(new Player()));
        }

        /// <summary>Followed here when AutomaticallySyncScene is set.</summary>
        public static void LoadsLevel(string levelName)
        {
            if (PhotonNetwork.AutomaticallySyncScene && PhotonNetwork.CurrentRoom != null)
                SceneManager.LoadScene(levelName);
        }

        public static void SendsRpc(string methodName, object[] parameters) => UnityEngine.Object.FindObjectOfType<PhotonView>().Run(methodName, parameters);

        public static void DropsConnection() => PhotonNetwork.Drop();
    }
}
