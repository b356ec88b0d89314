// Stand-in for Unity's engine: legacy networking (Network, NetworkView, RPCs) between players on
// this machine over TCP on 127.0.0.1 only, and the master server as a file in the temp folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum RPCMode { Server, Others, OthersBuffered, All }
	public enum NetworkDisconnection { Disconnected }
	public enum MasterServerEvent { RegistrationSucceeded }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	/// <summary>A peer: the server is 0, clients are numbered from 1 as they join.</summary>
	public struct NetworkPlayer
	{
		internal int id;
		public string ipAddress { get { return "127.0.0.1"; } }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode() { return id; }
	}

	/// <summary>A view has the same id on every peer: scene views are numbered in scene order when a level is loaded, a network clone's views get its caller's ids.
	/// As a view does by default, its owner sends its object's position and rotation whenever they change.</summary>
	public class NetworkView : Behaviour
	{
		public NetworkPlayer owner;
		internal int viewID;
		internal byte[] sent;
		public bool isMine { get { return owner == Network.player; } }

		/// <summary>Calls the method on every behaviour of this view's object on the peers mode names; All runs it here first.</summary>
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (!Network.Connected("send RPC " + name))
				return;
			bool server = Network.peerType == NetworkPeerType.Server;
			if (mode == RPCMode.All || (mode == RPCMode.Server && server))
				Engine.SendTo(gameObject, name, args);
			if (mode != RPCMode.Server || !server)
				Network.Send(new object[] { "R", (int)mode, viewID, name }.Concat(args).ToArray(), null);
		}
	}

	public static class Network
	{
		/// <summary>A connection. What a frame sends waits in outbox and goes as one packet at the next Poll.</summary>
		internal class Peer
		{
			public TcpClient tcp;
			public NetworkPlayer player;
			public bool closed;
			public MemoryStream outbox = new MemoryStream();

			public void Write(byte[] message) { outbox.Write(message, 0, message.Length); }

			public void Flush()
			{
				if (outbox.Length == 0)
					return;
				try
				{
					Stream s = tcp.GetStream();
					s.Write(BitConverter.GetBytes((int)outbox.Length), 0, 4);
					outbox.WriteTo(s);
				}
				catch (Exception) { } // the connection is gone; its reader reports it
				outbox.SetLength(0);
			}
		}

		static readonly Queue<Action> inbox = new Queue<Action>();
		static List<Peer> peers = new List<Peer>();
		static List<byte[]> buffered = new List<byte[]>();
		static TcpListener listener;
		static int maxConnections, nextPlayer, nextViewID;
		internal static int port;

		public static NetworkPeerType peerType { get; private set; }
		public static NetworkPlayer player { get; private set; }
		public static NetworkPlayer[] connections { get { return peers.Select(p => p.player).ToArray(); } }
		public static bool HavePublicAddress() { return false; }

		public static void InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (peerType != NetworkPeerType.Disconnected)
			{
				Debug.LogError("Can't start a server: already " + peerType);
				return;
			}
			var l = new TcpListener(IPAddress.Loopback, listenPort);
			try
			{
				l.Start();
			}
			catch (SocketException e)
			{
				Debug.LogError("Can't start a server on port " + listenPort + ": " + e.Message);
				return;
			}
			listener = l;
			maxConnections = connections;
			port = listenPort;
			nextPlayer = 1;
			Begin(NetworkPeerType.Server, 0);
			Background(() =>
			{
				try
				{
					while (true)
					{
						TcpClient c = l.AcceptTcpClient();
						Post(() => Joined(l, c));
					}
				}
				catch (Exception) { } // the listener was stopped
			});
			Post(() => Engine.Broadcast("OnServerInitialized"));
		}

		/// <summary>Connects to the first of a host's addresses that is on this machine, else tries the first.</summary>
		public static void Connect(string[] IPs, int remotePort)
		{
			Connect(IPs.FirstOrDefault(OnThisMachine) ?? IPs[0], remotePort);
		}

		static bool OnThisMachine(string ip)
		{
			IPAddress address;
			return ip == "localhost" || (IPAddress.TryParse(ip, out address) && IPAddress.IsLoopback(address));
		}

		/// <summary>Connects to a server on this machine; any other address fails.</summary>
		public static void Connect(string ip, int remotePort)
		{
			if (peerType != NetworkPeerType.Disconnected)
				Debug.LogError("Can't connect: already " + peerType);
			else if (!OnThisMachine(ip))
				Debug.LogError("Failed to connect to " + ip + ": only this machine (127.0.0.1) can be reached");
			else
			{
				var c = new TcpClient(AddressFamily.InterNetwork);
				try
				{
					c.Connect(IPAddress.Loopback, remotePort);
				}
				catch (SocketException e)
				{
					c.Close();
					Debug.LogError("Failed to connect to " + ip + ":" + remotePort + ": " + e.Message);
					return;
				}
				peerType = NetworkPeerType.Connecting;
				Open(c, new NetworkPlayer());
			}
		}

		/// <summary>Sends what is pending and closes; the other side hears of it.</summary>
		public static void Disconnect()
		{
			foreach (Peer p in peers)
			{
				p.Flush();
				p.closed = true;
				try
				{
					// The reader closes the socket once the other side has closed too, so nothing unread is lost.
					p.tcp.Client.Shutdown(SocketShutdown.Send);
				}
				catch (Exception) { }
			}
			if (peerType == NetworkPeerType.Server)
				MasterServer.UnregisterHost();
			Reset();
		}

		/// <summary>Makes the prefab on every peer (and on peers that join later), its views owned by the caller.</summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			if (!Connected("Network.Instantiate " + prefab))
				return null;
			var source = (GameObject)prefab;
			int first = nextViewID;
			nextViewID += source.GetComponentsInChildren<NetworkView>().Length;
			Send(new object[] { "I", (int)RPCMode.OthersBuffered, source.name, position, rotation, player, first }, null);
			return Spawn(source, position, rotation, player, first);
		}

		static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, NetworkPlayer owner, int first)
		{
			var copy = (GameObject)Object.Instantiate(prefab, position, rotation);
			foreach (NetworkView v in copy.GetComponentsInChildren<NetworkView>())
			{
				v.owner = owner;
				v.viewID = first++;
			}
			return copy;
		}

		internal static bool Connected(string what)
		{
			if (peerType == NetworkPeerType.Server || peerType == NetworkPeerType.Client)
				return true;
			Debug.LogError("Can't " + what + ": no connection was started");
			return false;
		}

		/// <summary>Queues a message (kind, mode, ...) for the peers: the server keeps OthersBuffered ones for peers that join later.</summary>
		internal static void Send(object[] message, Peer except)
		{
			byte[] bytes = Encode(message);
			if (peerType == NetworkPeerType.Server && (RPCMode)(int)message[1] == RPCMode.OthersBuffered)
				buffered.Add(bytes);
			foreach (Peer p in peers)
				if (p != except)
					p.Write(bytes);
		}

		/// <summary>Start of a frame: sends the last frame's packets (with the changed poses of the views owned here), then handles what came in, in order, holding the rest while a level load waits.</summary>
		internal static void Poll()
		{
			if (peers.Count > 0 && peerType != NetworkPeerType.Connecting)
				foreach (NetworkView v in Engine.Live<NetworkView>().Where(v => v.isMine && v.viewID != 0))
				{
					object[] state = { "S", (int)RPCMode.Others, v.viewID, v.transform.position, v.transform.rotation };
					byte[] bytes = Encode(state);
					if (v.sent == null || !bytes.SequenceEqual(v.sent))
						Send(state, null);
					v.sent = bytes;
				}
			foreach (Peer p in peers)
				p.Flush();
			while (!Engine.levelPending)
			{
				Action next;
				lock (inbox)
				{
					if (inbox.Count == 0)
						return;
					next = inbox.Dequeue();
				}
				next();
			}
		}

		/// <summary>Numbers the new level's views in scene order, alike on every peer that builds it.</summary>
		internal static void LevelLoaded()
		{
			int id = 0;
			foreach (NetworkView v in Engine.Live<NetworkView>())
				v.viewID = ++id;
		}

		internal static void Post(Action a)
		{
			lock (inbox)
				inbox.Enqueue(a);
		}

		static void Background(ThreadStart body) { new Thread(body) { IsBackground = true }.Start(); }

		static void Begin(NetworkPeerType type, int id)
		{
			peerType = type;
			player = new NetworkPlayer { id = id };
			nextViewID = (id + 1) * 100000;
		}

		static void Reset()
		{
			if (listener != null)
				listener.Stop();
			listener = null;
			peers.Clear();
			buffered.Clear();
			peerType = NetworkPeerType.Disconnected;
			player = new NetworkPlayer();
		}

		static void Joined(TcpListener l, TcpClient c)
		{
			if (l != listener || peers.Count >= maxConnections)
			{
				c.Close();
				return;
			}
			foreach (NetworkView v in Engine.Live<NetworkView>())
				v.sent = null;
			Peer p = Open(c, new NetworkPlayer { id = nextPlayer++ });
			p.Write(Encode("W", p.player.id));
			buffered.ForEach(p.Write);
			Engine.Broadcast("OnPlayerConnected", p.player);
		}

		static Peer Open(TcpClient c, NetworkPlayer who)
		{
			c.NoDelay = true;
			var p = new Peer { tcp = c, player = who };
			peers.Add(p);
			Background(() => Read(p));
			return p;
		}

		/// <summary>The reader thread: each packet's messages are queued together for the engine's thread.</summary>
		static void Read(Peer p)
		{
			try
			{
				var r = new BinaryReader(p.tcp.GetStream());
				while (true)
				{
					var packet = new BinaryReader(new MemoryStream(r.ReadBytes(r.ReadInt32())));
					var got = new List<object[]>();
					while (packet.BaseStream.Position < packet.BaseStream.Length)
						got.Add(Decode(packet));
					lock (inbox)
						got.ForEach(m => inbox.Enqueue(() => Handle(p, m)));
				}
			}
			catch (Exception) { } // the connection ended
			p.tcp.Close();
			Post(() => Lost(p));
		}

		static void Handle(Peer from, object[] m)
		{
			string kind = (string)m[0];
			if (from.closed)
				return;
			if (kind == "W")
			{
				Begin(NetworkPeerType.Client, (int)m[1]);
				Engine.Broadcast("OnConnectedToServer");
				return;
			}
			if (peerType == NetworkPeerType.Server && (RPCMode)(int)m[1] != RPCMode.Server)
				Send(m, from);
			if (kind == "I")
			{
				GameObject prefab = Engine.assets.FirstOrDefault(a => a.name == (string)m[2] && a.transform.parent == null);
				if (prefab == null)
					Debug.LogError("Network.Instantiate: no prefab " + m[2] + " here");
				else
					Spawn(prefab, (Vector3)m[3], (Quaternion)m[4], (NetworkPlayer)m[5], (int)m[6]);
				return;
			}
			NetworkView view = Engine.Live<NetworkView>().FirstOrDefault(v => v.viewID == (int)m[2] && v.viewID != 0);
			if (view == null)
				Debug.LogError((kind == "S" ? "State" : "RPC " + m[3]) + " for view " + m[2] + ", which does not exist here: dropped");
			else if (kind == "S")
			{
				view.transform.position = (Vector3)m[3];
				view.transform.rotation = (Quaternion)m[4];
			}
			else
				Engine.SendTo(view.gameObject, (string)m[3], m.Skip(4).ToArray());
		}

		static void Lost(Peer p)
		{
			if (p.closed)
				return;
			p.closed = true;
			peers.Remove(p);
			if (peerType == NetworkPeerType.Server)
			{
				Engine.Broadcast("OnPlayerDisconnected", p.player);
				return;
			}
			bool connecting = peerType == NetworkPeerType.Connecting;
			Reset();
			if (connecting)
				Debug.LogError("Failed to connect: the server refused the connection");
			else
				Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		static byte[] Encode(params object[] message)
		{
			var s = new MemoryStream();
			var w = new BinaryWriter(s);
			w.Write(message.Length);
			foreach (object o in message)
				switch (o)
				{
					case int i: w.Write('i'); w.Write(i); break;
					case float f: w.Write('f'); w.Write(f); break;
					case string t: w.Write('s'); w.Write(t); break;
					case bool b: w.Write('b'); w.Write(b); break;
					case Vector3 v: w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
					case Quaternion q: w.Write('q'); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
					case NetworkPlayer p: w.Write('p'); w.Write(p.id); break;
					default: throw new ArgumentException("An RPC can't carry " + (o == null ? "null" : o.GetType().Name));
				}
			return s.ToArray();
		}

		static object[] Decode(BinaryReader r)
		{
			var m = new object[r.ReadInt32()];
			for (int i = 0; i < m.Length; i++)
				switch (r.ReadChar())
				{
					case 'i': m[i] = r.ReadInt32(); break;
					case 'f': m[i] = r.ReadSingle(); break;
					case 's': m[i] = r.ReadString(); break;
					case 'b': m[i] = r.ReadBoolean(); break;
					case 'v': m[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 'q': m[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
					case 'p': m[i] = new NetworkPlayer { id = r.ReadInt32() }; break;
					default: throw new InvalidDataException();
				}
			return m;
		}
	}

	public class HostData
	{
		public string comment;
		public string[] ip;
		public int port;
	}

	/// <summary>The master server: a file in the temp folder that the players on this machine share, a line per registered host (process, game type, port, comment).</summary>
	public static class MasterServer
	{
		static readonly string file = Path.Combine(Path.GetTempPath(), "master-server-hosts.txt");
		static HostData[] hosts = new HostData[0];
		static bool registered;

		public static void RegisterHost(string gameType, string gameName, string comment)
		{
			if (Network.peerType != NetworkPeerType.Server)
			{
				Debug.LogError("Can't register a host: no server was started");
				return;
			}
			Hosts(true, string.Join("\t", Environment.ProcessId, gameType, Network.port, comment));
			registered = true;
			Network.Post(() => Engine.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded));
		}

		public static void UnregisterHost()
		{
			if (registered)
				Hosts(true, null);
			registered = false;
		}

		public static void ClearHostList() { hosts = new HostData[0]; }

		public static void RequestHostList(string gameType)
		{
			hosts = Hosts(false, null).Where(h => h[1] == gameType).Select(h => new HostData { comment = h[3], ip = new[] { "127.0.0.1" }, port = int.Parse(h[2]) }).ToArray();
		}

		public static HostData[] PollHostList() { return hosts; }

		/// <summary>Reads the hosts of running processes, replaces this process's with mine when changing, and writes them back.</summary>
		static List<string[]> Hosts(bool change, string mine)
		{
			string me = Environment.ProcessId.ToString();
			for (int tries = 0; ; tries++)
			{
				try
				{
					using (var f = new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
					{
						var lines = new StreamReader(f).ReadToEnd().Split('\n').Select(l => l.Split('\t'))
							.Where(h => h.Length == 4 && Running(h[0]) && !(change && h[0] == me)).ToList();
						if (mine != null)
							lines.Add(mine.Split('\t'));
						byte[] text = Encoding.UTF8.GetBytes(string.Concat(lines.Select(h => string.Join("\t", h) + "\n")));
						f.SetLength(0);
						f.Write(text, 0, text.Length);
						return lines;
					}
				}
				catch (IOException) when (tries < 50)
				{
					Thread.Sleep(10); // the other player has the file open
				}
			}
		}

		static bool Running(string pid)
		{
			try
			{
				System.Diagnostics.Process.GetProcessById(int.Parse(pid));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
