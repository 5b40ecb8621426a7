/*
 * Connects a two-player Google Play Games real-time room to the game. Room callbacks are forwarded
 * to two assignable delegates. Outgoing objects are binary-serialized and sent to the other
 * participant. Incoming bytes are deserialized as a NetworkPacket_Base, and its packetType chooses
 * both how the inner data is deserialized and which handler on UI_WaitingRoom or
 * GameLogic_Shotderby receives it. The opponent's participant id is cached on the first send and
 * cleared whenever a room connects or is left, so a new room never reuses the previous opponent.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Reflection;
using System.IO;

public class NetworkHandler_Shotderby : RealTimeMultiplayerListener
{
	public System.Action<bool> delegate_RoomConnected;
	public System.Action delegate_LeftRoom;
	
	/// <summary>
	/// Cached id of the message recipient; an empty value means SendData must look it up again.
	/// </summary>
	private string participantId = string.Empty;
	
	/// <summary>
	/// Becomes true when a StartSync simple action arrives; nothing in this class sets it back to
	/// false.
	/// </summary>
	public bool isReceivedStartSync = false;

	#region google play respone real-time
	public void OnRoomSetupProgress(float percent)
	{
		if( this == null ) return;
		Debug.Log( "OnRoomSetupProgress : " + percent );
	}

	public void OnRoomConnected(bool success)
	{
		if( this == null ) return;
		Debug.Log( "OnRoomConnected : " + success );
		// Clearing the cached recipient here makes the next SendData resolve it from the new
		// room's participant list.
		participantId = string.Empty;
		if( delegate_RoomConnected != null )
			delegate_RoomConnected( success );
	}

	public void OnLeftRoom()
	{
		if( this == null ) return;
		participantId = string.Empty;
		Debug.Log( "OnLeftRoom" );
		if( delegate_LeftRoom != null )
			delegate_LeftRoom();
	}

	public void OnPeersConnected( string[] participantIds)
	{
		if( this == null ) return;
		Debug.Log( "OnPeersConnected" );
	}

	public void OnPeersDisconnected( string[] participantIds)
	{
		if( this == null ) return;
		Debug.Log( "OnPeersDisconnected" );
	}

	public void OnRealTimeMessageReceived( bool isReliable, string senderId, byte[] data)
	{
		if( this == null ) return;
		// The reliability flag is not used on receipt; every message goes through the same packet
		// dispatch.
		ProcessPacket( senderId, data );
	}
	#endregion

	#region network control
	public Participant GetInfo_Host()
	{
		// The participant at index 0 of the connected list is treated as host and the one at index
		// 1 as guest; with too few participants the list indexer throws.
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[0];
	}
	
	public Participant GetInfo_Guest()
	{
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants()[1];
	}
	
	public Participant GetInfo_Self()
	{
		return PlayGamesPlatform.Instance.RealTime.GetSelf();
	}
	
	public bool IsHost()
	{
		// True when the local player is the first entry of the connected list, matching
		// GetInfo_Host.
		return GetInfo_Host().ParticipantId == PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
	}
	
	public bool IsRoomConnected()
	{
		if( PlayGamesPlatform.Instance == null )
			return false;
		return PlayGamesPlatform.Instance.RealTime.IsRoomConnected();
	}
	
	public void LeaveRoom()
	{
		// The delegates are dropped before leaving, so the OnLeftRoom raised by this leave finds
		// no handler to invoke.
		delegate_LeftRoom = null;
		delegate_RoomConnected = null;
		if( PlayGamesPlatform.Instance == null ) return;
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
	}
	
	public void SendPacket( object packet, bool reliable )
	{
		// ObjectToByteArray returns null if serialization fails, and that null is passed on to
		// SendData.
		byte[] data = ObjectToByteArray( packet );
		SendData( data, reliable );
	}
	
	public void SendData( byte[] data, bool reliable )
	{
		// In a two-player room the recipient is the one connected participant that is not the
		// local one. Its id is looked up once and reused until a room connect or leave clears it.
		if( string.IsNullOrEmpty( participantId ) )
		{
			var connectedParticipants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
			var me = PlayGamesPlatform.Instance.RealTime.GetSelf();
			participantId = connectedParticipants.Find( x => x != me ).ParticipantId;
		}
		PlayGamesPlatform.Instance.RealTime.SendMessage( reliable, participantId, data );
	}
	#endregion

	#region packet processing
	private void ProcessPacket( string senderId, byte[] data )
	{
		// Every packet arrives wrapped in a NetworkPacket_Base; a payload that fails to
		// deserialize or has another type yields null and is dropped.
		var packetBase = ByteArrayToObject( data ) as NetworkPacket_Base;
		if( null == packetBase ) 
		{
			Debug.Log( "packetBase = null" );
			return;
		}
		
		//WaitingRoom Packet
		if( packetBase.packetType == NetworkPacektType.NetworkPacket_StartButton )
		{
			if( UI_WaitingRoom.instance != null )
				UI_WaitingRoom.instance.ReceivePacket_StartButton();
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacket_MatchInfo )
		{
			if( UI_WaitingRoom.instance != null )
			{
				// The inner data is a second serialized object, and its type matches packetType.
				var packetMatchInfo = ByteArrayToObject( packetBase.data ) as NetworkPacket_MatchInfo;
				UI_WaitingRoom.instance.ReceivePacket_MatchInfo( packetMatchInfo.displayName );
			}
		}
		//InPlay Packet
		else if( packetBase.packetType == NetworkPacektType.NetworkPacket_SyncGameStart )
		{
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacket_GameStart )
		{
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacket_Shoot )
		{
			var packetShoot = ByteArrayToObject( packetBase.data ) as NetworkPacekt_Shoot;
			if( null == packetShoot ) 
			{
				Debug.Log( "packetShoot = null" );
				return;
			}
			// The shoot packet carries the goal and shooter positions as separate floats, which
			// are rebuilt into vectors here.
			var goalPos = new Vector3( packetShoot.x, packetShoot.y, packetShoot.z );
			var shootPos = new Vector3( packetShoot.posX, packetShoot.posY, packetShoot.posZ );
			GameLogic_Shotderby.instance.ReceivePacket_Shoot( goalPos, shootPos, packetShoot.isFever, packetShoot.comboCount, packetShoot.isSpecial );
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacket_Move )
		{
			var packetMove = ByteArrayToObject( packetBase.data ) as NetworkPacekt_Move;
			if( null == packetMove ) 
			{
				Debug.Log( "packetMove = null" );
				return;
			}
			GameLogic_Shotderby.instance.ReceivePacket_Move( packetMove.moveIndex );
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacekt_ChangeState )
		{
			var packetState = ByteArrayToObject( packetBase.data ) as NetworkPacekt_ChangeState;
			if( null == packetState ) 
			{
				Debug.Log( "packetState = null" );
				return;
			}
			GameLogic_Shotderby.instance.ReceivePAcket_ChangeState( packetState.wantedState );	
		}
		else if( packetBase.packetType == NetworkPacektType.NetworkPacekt_SimpleAction )
		{
			var packetSimpleAction = ByteArrayToObject( packetBase.data ) as NetworkPacekt_SimpleAction;
			if( null == packetSimpleAction ) 
			{
				Debug.Log( "packetSimpleAction = null" );
				return;
			}

			if( packetSimpleAction.actionType == SimpleAction.SimpleAction_StartSync ) 
				isReceivedStartSync = true;
		}
	}
	#endregion
	
	#region convert function
	/// <summary>
	/// Serializes with BinaryFormatter into an in-memory buffer. Any exception is swallowed and
	/// null is returned, and the stream is closed on both paths.
	/// </summary>
	public static byte[] ObjectToByteArray(object obj)
	{
		MemoryStream ms = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();
		try
		{
			bf.Serialize(ms, obj);
			return ms.ToArray();
		}
		catch
		{
			return null;
		}
		finally
		{
			ms.Close();
		}
	}
	
	public static object ByteArrayToObject(byte[] buffer)
	{
		BinaryFormatter bf = new BinaryFormatter();
		// The binder limits which types the formatter may create. A rejected type throws inside
		// Deserialize and comes back from this method as null.
		bf.Binder = new PacketTypeBinder();
		MemoryStream ms = new MemoryStream(buffer);
		try
		{
			// Malformed data or a blocked type yields null instead of an exception.
			return bf.Deserialize(ms);
		}
		catch
		{
			return null;
		}
	}
	#endregion

	//only types of the game's own assembly may be read from a packet
	private sealed class PacketTypeBinder : SerializationBinder
	{
		/// <summary>
		/// Allows a type only if its assembly's simple name equals that of the assembly defining
		/// NetworkPacket_Base. Version and culture in assemblyName are ignored, because only Name
		/// is compared.
		/// </summary>
		public override System.Type BindToType( string assemblyName, string typeName )
		{
			var packetAssembly = typeof( NetworkPacket_Base ).Assembly;
			if( new AssemblyName( assemblyName ).Name != packetAssembly.GetName().Name )
				throw new SerializationException( "Blocked packet type : " + typeName );

			// Looks up the full type name in that assembly, so a name the assembly does not define
			// is rejected as well.
			var type = packetAssembly.GetType( typeName );
			if( type == null )
				throw new SerializationException( "Unknown packet type : " + typeName );
			return type;
		}
	}
}
