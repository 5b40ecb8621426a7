/*
 * Checks that packets survive NetworkHandler_Shotderby's byte round trip. The outer
 * NetworkPacket_Base keeps its type and carries its payload as separately serialized bytes, which
 * take a second read. A packet made without data reads back with null data. Bytes of a type from
 * outside the game, and bytes that are no serialized object, both read back as null.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PacketTests
{
	[Fact]
	public void ShootPacketReadsBackWithItsValues()
	{
		NetworkPacket_Base packet = NetworkPacekt_Shotderby.CreatePacket_Shoot(new Vector3(1f, 3.05f, -2f), new Vector3(4f, 0f, 5f), true, 3, true);
		var read = NetworkHandler_Shotderby.ByteArrayToObject(NetworkHandler_Shotderby.ObjectToByteArray(packet)) as NetworkPacket_Base;

		Assert.Equal(NetworkPacektType.NetworkPacket_Shoot, read.packetType);
		var shoot = NetworkHandler_Shotderby.ByteArrayToObject(read.data) as NetworkPacekt_Shoot;
		Assert.Equal(new[] { 1f, 3.05f, -2f, 4f, 0f, 5f }, new[] { shoot.x, shoot.y, shoot.z, shoot.posX, shoot.posY, shoot.posZ });
		Assert.True(shoot.isFever && shoot.isSpecial);
		Assert.Equal(3, shoot.comboCount);
	}

	[Fact]
	public void StartButtonPacketWithoutDataReadsBack()
	{
		var read = NetworkHandler_Shotderby.ByteArrayToObject(NetworkHandler_Shotderby.ObjectToByteArray(NetworkPacekt_Shotderby.CreatePacket_Base(NetworkPacektType.NetworkPacket_StartButton))) as NetworkPacket_Base;
		Assert.Equal(NetworkPacektType.NetworkPacket_StartButton, read.packetType);
		Assert.Null(read.data);
	}

	[Fact]
	public void DataOfATypeFromOutsideTheGameIsRefused()
	{
		byte[] outside = NetworkHandler_Shotderby.ObjectToByteArray(new System.Collections.Generic.List<string> { "x" });
		Assert.Null(NetworkHandler_Shotderby.ByteArrayToObject(outside));
		Assert.Null(NetworkHandler_Shotderby.ByteArrayToObject(new byte[] { 1, 2, 3 }));
	}
}
