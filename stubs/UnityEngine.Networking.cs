// Stand-in for Unity's networking (UNet HLAPI): one process is the host, its server and its one client.
using System;

namespace UnityEngine.Networking
{
	// Commands and client RPCs are plain calls when the server and the client are one process.
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class ClientRpcAttribute : Attribute
	{
	}

	public class NetworkConnection
	{
		// Connection 0 is the host's own client.
		public int connectionId;
	}

	public class NetworkIdentity : MonoBehaviour
	{
		public uint netId { get; internal set; }
		public bool isServer { get; internal set; }
		public bool isLocalPlayer { get; internal set; }
		public NetworkConnection connectionToClient { get; internal set; }
		public NetworkConnection clientAuthorityOwner { get; private set; }

		/// <summary>
		/// Authority is handed over with no checks and always returns true here, unlike UNet, which
		/// returns false when the object already has another owner.
		/// </summary>
		public bool AssignClientAuthority(NetworkConnection conn)
		{
			clientAuthorityOwner = conn;
			return true;
		}

		public bool RemoveClientAuthority(NetworkConnection conn)
		{
			if (clientAuthorityOwner != conn)
			{
				return false;
			}
			clientAuthorityOwner = null;
			return true;
		}
	}

	public class NetworkBehaviour : MonoBehaviour
	{
		public uint netId => GetComponent<NetworkIdentity>().netId;
		public bool isServer => GetComponent<NetworkIdentity>().isServer;
		public bool isLocalPlayer => GetComponent<NetworkIdentity>().isLocalPlayer;

		public virtual void OnStartServer()
		{
		}

		public virtual void OnStartClient()
		{
		}

		public virtual void OnStartLocalPlayer()
		{
		}
	}

	public static class NetworkServer
	{
		private static uint lastNetId;

		internal static void Reset()
		{
			lastNetId = 0;
		}

		public static void Spawn(GameObject obj)
		{
			Start(obj, null);
		}

		public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
		{
			// playerControllerId is ignored here; UNet records it on the player's controller.
			Start(player, conn);
			return true;
		}

		private static void Start(GameObject obj, NetworkConnection conn)
		{
			NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
			identity.netId = ++lastNetId;
			identity.isServer = true;
			identity.connectionToClient = conn;
			identity.isLocalPlayer = conn != null && conn.connectionId == 0;

			NetworkBehaviour[] behaviours = obj.GetComponents<NetworkBehaviour>();
			foreach (NetworkBehaviour behaviour in behaviours)
			{
				behaviour.OnStartServer();
			}
			foreach (NetworkBehaviour behaviour in behaviours)
			{
				behaviour.OnStartClient();
			}
			foreach (NetworkBehaviour behaviour in identity.isLocalPlayer ? behaviours : new NetworkBehaviour[0])
			{
				behaviour.OnStartLocalPlayer();
			}
		}
	}
}
