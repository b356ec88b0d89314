// Stand-in for Unity's engine: legacy networking (Network, NetworkView, RPCs) and the master server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public struct NetworkPlayer
	{
		internal int id;
		public string ipAddress { get { return "127.0.0.1"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
	}

	public class NetworkView : Behaviour
	{
		public NetworkPlayer owner;
		public bool isMine { get { return owner == Network.player; } }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (Network.peerType == NetworkPeerType.Disconnected)
				Debug.LogError("Can't send RPC " + name + ": no connection was started");
		}
	}

	public static class Network
	{
		public static NetworkPeerType peerType { get; private set; }
		public static NetworkPlayer player { get; private set; }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }

		public static void InitializeServer(int connections, int listenPort, bool useNat) { Debug.LogError("No network"); }
		public static void Connect(string ip, int remotePort) { Debug.LogError("No network"); }
		public static void Disconnect() { peerType = NetworkPeerType.Disconnected; }
		public static bool HavePublicAddress() { return false; }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate(prefab, position, rotation);
		}

		internal static void Poll() { }
		internal static void LevelLoaded() { }
	}

	public class HostData
	{
		public string comment;
		public string[] ip;
		public int port;
	}

	public static class MasterServer
	{
		public static void RegisterHost(string gameType, string gameName, string comment) { }
		public static void ClearHostList() { }
		public static void RequestHostList(string gameType) { }
		public static HostData[] PollHostList() { return new HostData[0]; }
		public static void UnregisterHost() { }
	}
}
