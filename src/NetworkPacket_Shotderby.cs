/*
 * Builds the outgoing multiplayer packets. Each CreatePacket_ helper fills a small serializable
 * payload and wraps it through CreatePacket_Base in a NetworkPacket_Base, whose data field holds
 * the payload already serialized to bytes. The receiver reads this envelope, checks packetType and
 * deserializes data as the matching payload class. Each payload type must therefore stay paired
 * with its packetType value on both ends.
 */
using UnityEngine;
using System;

public class NetworkPacekt_Shotderby
{
	public static NetworkPacket_Base CreatePacket_Base( NetworkPacektType packetType, object dataObject = null )
	{
		var packetBase = new NetworkPacket_Base();
		packetBase.packetType = packetType;
		// The payload is serialized separately from the envelope; if that serialization fails,
		// data is left null.
		packetBase.data = NetworkHandler_Shotderby.ObjectToByteArray( dataObject );
		return packetBase;
	}
	
	public static NetworkPacket_Base CreatePacket_MatchInfo( string displayName )
	{
		var obj = new NetworkPacket_MatchInfo();
		obj.displayName = displayName;
		
		return CreatePacket_Base( NetworkPacektType.NetworkPacket_MatchInfo, obj );
	}

	/// <summary>
	/// Vectors are flattened into float fields: the goal goes into x, y and z, and the shooter
	/// position into posX, posY and posZ. ProcessPacket reassembles them in the same order.
	/// </summary>
	public static NetworkPacket_Base CreatePacket_Shoot( Vector3 goalPos, Vector3 shootPos, bool isFever, int comboCount, bool isSpecial )
	{
		var obj = new NetworkPacekt_Shoot();
		obj.x = goalPos.x;
		obj.y = goalPos.y;
		obj.z = goalPos.z;
		obj.posX = shootPos.x;
		obj.posY = shootPos.y;
		obj.posZ = shootPos.z;
		obj.isFever = isFever;
		obj.isSpecial = isSpecial;
		obj.comboCount = comboCount;

		return CreatePacket_Base( NetworkPacektType.NetworkPacket_Shoot, obj );
	}
	
	public static NetworkPacket_Base CreatePacket_Move( int moveIndex )
	{
		var obj = new NetworkPacekt_Move();
		obj.moveIndex = moveIndex;
		
		return CreatePacket_Base( NetworkPacektType.NetworkPacket_Move, obj );
	}

	public static NetworkPacket_Base CreatePacket_ChangeState( PlayerState_ShotDerby wantedState )
	{
		var obj = new NetworkPacekt_ChangeState();
		obj.wantedState = wantedState;
		
		return CreatePacket_Base( NetworkPacektType.NetworkPacekt_ChangeState, obj );
	}

	public static NetworkPacket_Base CreatePacket_SimpleAction( SimpleAction actionType )
	{
		var obj = new NetworkPacekt_SimpleAction();
		obj.actionType = actionType;

		return CreatePacket_Base( NetworkPacektType.NetworkPacekt_SimpleAction, obj );
	}
}


[Serializable]
public class NetworkPacket_Base
{
	public NetworkPacektType packetType;
	/// <summary>
	/// Serialized bytes of the payload object that packetType names.
	/// </summary>
	public byte[] data;
}

//Waiting Room packet
[Serializable]
public class NetworkPacket_MatchInfo
{
	public string displayName = string.Empty;
}

[Serializable]
public class NetworkPacekt_ChangeState
{
	public PlayerState_ShotDerby wantedState;
}

[Serializable]
public class NetworkPacekt_SimpleAction
{
	public SimpleAction actionType;
}

[Serializable]
public class NetworkPacekt_Shoot
{
	public float x, y, z; //goal pos
	public float posX, posY, posZ; //shoot pos
	public bool isFever;
	public int comboCount;
	public bool isSpecial;
}

[Serializable]
public class NetworkPacekt_Move
{
	public int moveIndex;
}
