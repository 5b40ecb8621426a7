// Stand-in for the Play Games plug-in's real-time rooms (Participant, RealTimeMultiplayerListener and
// the RealTime client): a two-player room over TCP on 127.0.0.1, port PLAY_GAMES_ROOM_PORT (47011 by
// default). The first game to ask listens and hosts, the second connects. Frames are a 1-byte kind,
// a 4-byte big-endian length and the payload. I/O runs on background threads; every listener call
// is made on the main thread through Host.RunOnMainThread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant
	{
		public Participant(string participantId, string displayName)
		{
			ParticipantId = participantId;
			DisplayName = displayName;
		}

		public string ParticipantId { get; private set; }
		public string DisplayName { get; private set; }

		public override string ToString()
		{
			return ParticipantId + " (" + DisplayName + ")";
		}
	}

	public interface RealTimeMultiplayerListener
	{
		void OnRoomSetupProgress(float percent);
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersConnected(string[] participantIds);
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public class RealTimeMultiplayerClient
	{
		const byte Hello = 1, Reliable = 2, Unreliable = 3, Bye = 4;
		const string HostId = "p_host", GuestId = "p_guest";
		Room mRoom;
		// The last room's participants stay readable after it ends, until the next CreateQuickGame.
		List<Participant> mParticipants = new List<Participant>();
		Participant mSelf;

		class Room
		{
			public RealTimeMultiplayerListener listener;
			public string myName, otherId;
			public bool isHost, connected;
			public volatile bool closed;
			public TcpListener server;
			public TcpClient client;
			public volatile NetworkStream stream;
			public Timer timer;

			public void Close()
			{
				lock (this)
				{
					closed = true;
					try
					{
						server?.Stop();
						client?.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
		{
			Leave(false);
			mParticipants = new List<Participant>();
			mSelf = null;
			if (!PlayGamesPlatform.Instance.IsAuthenticated())
			{
				Host.Print("Play Games: a room needs a signed-in player");
				Host.RunOnMainThread(() => listener.OnRoomConnected(false));
				return;
			}
			Room room = new Room { listener = listener, myName = PlayGamesPlatform.Instance.UserName };
			mRoom = room;
			Post(room, () => listener.OnRoomSetupProgress(20f));
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("PLAY_GAMES_ROOM_PORT"), out port) || port <= 0 || port > 65535)
			{
				port = 47011;
			}
			TcpListener server = new TcpListener(IPAddress.Loopback, port);
			try
			{
				server.Start(1);
				room.server = server;
				room.isHost = true;
				Host.Print("Play Games: waiting for an opponent on port " + port);
			}
			catch (SocketException e) when (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
			{
				server.Server.Close();
				Host.Print("Play Games: joining the room on port " + port);
			}
			catch (Exception e)
			{
				server.Server.Close();
				Post(room, () => Failed(room, e.Message));
				return;
			}
			room.otherId = room.isHost ? GuestId : HostId;
			Thread thread = new Thread(() => Run(room, port));
			thread.IsBackground = true;
			thread.Name = "Play Games room";
			thread.Start();
		}

		public List<Participant> GetConnectedParticipants()
		{
			return new List<Participant>(mParticipants);
		}

		public Participant GetSelf()
		{
			return mSelf;
		}

		public bool IsRoomConnected()
		{
			return mRoom != null && mRoom.connected;
		}

		public void SendMessage(bool reliable, string participantId, byte[] data)
		{
			Room room = mRoom;
			if (room == null || !room.connected || data == null || participantId != room.otherId)
			{
				Host.Print("Play Games: message to " + participantId + " not sent");
				return;
			}
			Send(room, reliable ? Reliable : Unreliable, data);
		}

		// Closes the room; our listener gets OnLeftRoom, the other side OnPeersDisconnected and OnLeftRoom.
		public void LeaveRoom()
		{
			Leave(true);
		}

		internal void Leave(bool tell)
		{
			Room room = mRoom;
			mRoom = null;
			if (room == null)
			{
				return;
			}
			room.connected = false;
			NetworkStream stream = room.stream;
			if (stream == null)
			{
				room.Close();
			}
			else
			{
				// Bye, then the end of our side; the reading thread closes once the other side has
				// closed too, so nothing it sent before is cut off. A timer closes it at the latest.
				room.closed = true;
				Send(room, Bye, new byte[0]);
				try
				{
					room.client.Client.Shutdown(SocketShutdown.Send);
				}
				catch (Exception)
				{
				}
				room.timer = new Timer(x => room.Close(), null, 3000, Timeout.Infinite);
			}
			Host.Print("Play Games: left the room");
			if (tell)
			{
				Host.RunOnMainThread(() => room.listener.OnLeftRoom());
			}
		}

		// Runs the room's connection on a background thread.
		void Run(Room room, int port)
		{
			bool joined = false;
			try
			{
				TcpClient client = room.isHost ? room.server.AcceptTcpClient() : new TcpClient();
				lock (room)
				{
					if (room.closed)
					{
						client.Close();
						return;
					}
					room.client = client;
					room.server?.Stop();
				}
				if (!room.isHost)
				{
					client.Connect(IPAddress.Loopback, port);
				}
				client.NoDelay = true;
				room.stream = client.GetStream();
				Send(room, Hello, Encoding.UTF8.GetBytes(room.myName));
				client.ReceiveTimeout = 10000;
				byte kind;
				byte[] data = Read(room.stream, out kind);
				if (data == null || kind != Hello)
				{
					throw new IOException("no greeting from the other side");
				}
				client.ReceiveTimeout = 0;
				string other = Encoding.UTF8.GetString(data);
				string hostName = room.isHost ? room.myName : other;
				string guestName = room.isHost ? other : room.myName;
				joined = true;
				Post(room, () => Connected(room, hostName, guestName));
				while ((data = Read(room.stream, out kind)) != null && kind != Bye)
				{
					if (kind == Reliable || kind == Unreliable)
					{
						byte[] message = data;
						bool reliable = kind == Reliable;
						Post(room, () => room.listener.OnRealTimeMessageReceived(reliable, room.otherId, message));
					}
				}
			}
			catch (Exception e)
			{
				if (!joined && !room.closed)
				{
					Post(room, () => Failed(room, e.Message));
					return;
				}
			}
			// Left by us: the other side has closed too, so the socket can go. Otherwise it left.
			if (room.closed)
			{
				room.Close();
			}
			else
			{
				Post(room, () => PeerLeft(room));
			}
		}

		void Connected(Room room, string hostName, string guestName)
		{
			Participant host = new Participant(HostId, hostName);
			Participant guest = new Participant(GuestId, guestName);
			mParticipants = new List<Participant> { host, guest };
			mSelf = room.isHost ? host : guest;
			room.connected = true;
			Host.Print("Play Games: room connected, host " + hostName + ", guest " + guestName);
			room.listener.OnRoomSetupProgress(100f);
			room.listener.OnPeersConnected(new string[] { room.otherId });
			room.listener.OnRoomConnected(true);
		}

		void Failed(Room room, string why)
		{
			End(room);
			Host.Print("Play Games: room failed: " + why);
			room.listener.OnRoomConnected(false);
		}

		void PeerLeft(Room room)
		{
			End(room);
			Host.Print("Play Games: the opponent left the room");
			room.listener.OnPeersDisconnected(new string[] { room.otherId });
			room.listener.OnLeftRoom();
		}

		void End(Room room)
		{
			room.connected = false;
			room.Close();
			if (mRoom == room)
			{
				mRoom = null;
			}
		}

		// Runs the action on the main thread unless the room has been closed by then.
		static void Post(Room room, Action action)
		{
			Host.RunOnMainThread(() =>
			{
				if (!room.closed)
				{
					action();
				}
			});
		}

		static void Send(Room room, byte kind, byte[] data)
		{
			byte[] frame = new byte[5 + data.Length];
			frame[0] = kind;
			frame[1] = (byte)(data.Length >> 24);
			frame[2] = (byte)(data.Length >> 16);
			frame[3] = (byte)(data.Length >> 8);
			frame[4] = (byte)data.Length;
			Buffer.BlockCopy(data, 0, frame, 5, data.Length);
			try
			{
				lock (room.stream)
				{
					room.stream.Write(frame, 0, frame.Length);
				}
			}
			catch (Exception)
			{
				// A broken connection is noticed by the reading thread.
			}
		}

		// One whole frame, or null at the end of the stream.
		static byte[] Read(NetworkStream stream, out byte kind)
		{
			kind = 0;
			byte[] head = new byte[5];
			if (!Fill(stream, head))
			{
				return null;
			}
			kind = head[0];
			int length = (head[1] << 24) | (head[2] << 16) | (head[3] << 8) | head[4];
			if (length < 0 || length > 64 << 20)
			{
				throw new IOException("bad frame length " + length);
			}
			byte[] data = new byte[length];
			if (!Fill(stream, data))
			{
				throw new IOException("connection closed inside a frame");
			}
			return data;
		}

		static bool Fill(NetworkStream stream, byte[] buffer)
		{
			for (int n = 0; n < buffer.Length;)
			{
				int got = stream.Read(buffer, n, buffer.Length - n);
				if (got <= 0)
				{
					return false;
				}
				n += got;
			}
			return true;
		}
	}
}
