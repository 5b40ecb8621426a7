/*
 * Runs the matchmaking screen for a one-on-one quick match over Google Play Games real-time
 * multiplayer. OnEnable creates a fresh NetworkHandler_Shotderby and requests the match. When
 * connected, each side sends its display name and starts a 3-second wait. If the peer's name
 * arrives first, ReceivePacket_MatchInfo fills the labels; otherwise the wait fills them from the
 * handler's host and guest info. Only the host sees Start; pressing it sends a start packet and
 * runs Co_ChangeScene. That coroutine hands the handler to a new GameLogic_Shotderby and swaps the
 * UI.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames.BasicApi.Multiplayer;

public class UI_WaitingRoom : MonoBehaviour 
{
	public GameObject root_Search;
	public GameObject root_Match;
	private NetworkHandler_Shotderby handler;
	public GameObject root_NetworkError;
	public GameObject root_ShotDerbyIngame;
	public GameObject button_Start;
	public UILabel label_Host;
	public UILabel label_Guest;
	public UI_ShotDerby ui_Shotderby;
	static public UI_WaitingRoom instance = null;
	/// <summary>
	/// Set when the peer's MatchInfo packet arrives, so the delayed fallback doesn't overwrite the
	/// labels it filled.
	/// </summary>
	private bool receiveMatchInfo = false;

	void Awake()
	{
		instance = this;
	}

	void OnDisable()
	{
		receiveMatchInfo = false;
		// The static instance points at this screen only while it is enabled.
		instance = null;
		StopAllCoroutines();
	}

	void OnEnable()
	{
		instance = this;
		receiveMatchInfo = false;
	
		root_Search.SetActive(true);
		root_Match.SetActive(false);

		handler = new NetworkHandler_Shotderby();
		handler.delegate_RoomConnected = NetworkDelegate_RoomConnected;
		handler.delegate_LeftRoom = NetworkDelegate_LeftRoom;			
		// Arguments are minimum opponents, maximum opponents and variant: exactly one opponent,
		// default variant.
		GooglePlayGames.PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1,1,0,handler);
	}
	
	void NetworkDelegate_RoomConnected(bool success)
	{
		// Unity's equality reports a destroyed component as null, so a callback that arrives after
		// destruction does nothing.
		if(this == null)
		{
			return;
		}
		
		
		
		if(success)
		{
			Debug.Log("IsHost : " + handler.IsHost());
			MatchInit();
		}
		else
		{
			Debug.Log("NetworkDelegate_RoomConnected success = false");
			root_NetworkError.SetActive(true);
		}
	}

	public void ButtonDelegate_Back()
	{
		if(handler != null)
		{
			// Callbacks are detached before leaving, so room events that arrive after backing out
			// don't reach this screen.
			handler.delegate_LeftRoom = null;
			handler.delegate_RoomConnected = null;
			handler.LeaveRoom();
		}
		handler = null;
		
		root_NetworkError.SetActive(false);
		root_Search.SetActive(false);
		root_Match.SetActive(false);
		gameObject.SetActive(false);
	}

	void NetworkDelegate_LeftRoom()
	{
		if(this == null)
		{
			return;
		}

		Debug.Log("NetworkDelegate_LeftRoom");
		root_NetworkError.SetActive(true);
	}

	public void ButtonDelegate_NetworkErrorCheck()
	{
		root_NetworkError.SetActive(false);
		ButtonDelegate_Back();
	}

	private void MatchInit()
	{
		// Sends this player's display name to the peer, then starts the fallback in case no name
		// comes back.
		object packet = NetworkPacekt_Shotderby.CreatePacket_MatchInfo(handler.GetInfo_Self().DisplayName);
		handler.SendPacket(packet, true);
		StartCoroutine(Co_DelayMatchInit());
	}

	IEnumerator  Co_DelayMatchInit()
	{
		yield return new WaitForSeconds(3f);

		// Used only if no peer packet arrived within 3 s; the names come from the handler's host
		// and guest records.
		if(receiveMatchInfo == false)
		{
			Debug.Log("root_Match.activeSelf == false");
			root_Search.SetActive(false);
			root_Match.SetActive(true);
			
			Participant host = handler.GetInfo_Host();
			Participant guest = handler.GetInfo_Guest();
			if(handler.IsHost())
			{
				button_Start.SetActive(true);
			}
			else
			{
				button_Start.SetActive(false);
			}
			label_Host.text = host.DisplayName;
			label_Guest.text = guest.DisplayName;
		}
	}

	public void ButtonDelegate_Start()
	{
		// The peer gets the start packet while this side starts its own scene change, so both
		// switch.
		object packet = NetworkPacekt_Shotderby.CreatePacket_Base(NetworkPacektType.NetworkPacket_StartButton);
		handler.SendPacket(packet, true);
		StartCoroutine(Co_ChangeScene());
	}

	public void ReceivePacket_MatchInfo(string displayName)
	{
		receiveMatchInfo = true;

		root_Search.SetActive(false);
		root_Match.SetActive(true);

		// Self and peer names are placed by role, so the host's name is always on label_Host.
		if(handler.IsHost())
		{
			button_Start.SetActive(true);
			label_Host.text = handler.GetInfo_Self().DisplayName;
			label_Guest.text = displayName;
		}
		else
		{
			button_Start.SetActive(false);
			label_Host.text = displayName;
			label_Guest.text = handler.GetInfo_Self().DisplayName;
		}
	}

	public void ReceivePacket_StartButton()
	{
		StartCoroutine(Co_ChangeScene());
	}

	IEnumerator Co_ChangeScene()
	{
		Sound_Manager.Stop_BGM();
		// The coroutine waits one frame between starting the load and looking up the Root_Court
		// object.
		GameLogic_Shotderby.SceneLoad_Shoyderby(true);
		yield return null;

		GameObject root = GameObject.FindWithTag("Root_Court");
		GameLogic_Shotderby logic = root.AddComponent<GameLogic_Shotderby>();
		// The handler now belongs to the game logic. Detaching the callbacks and nulling the field
		// stops this screen from reacting to it, and keeps a later Back from leaving the room.
		handler.delegate_RoomConnected = null;
		handler.delegate_LeftRoom = null;
		logic.Set_NetworkHandler(handler);
		logic.Init_MultiMode();
		handler = null;

		ui_Shotderby.root_Court.SetActive(false);
		InPlayManager.Instnace.fence_North.SetActive(false);
		InPlayManager.Instnace.fence_South.SetActive(false);
		InPlayManager.Instnace.ball.gameObject.SetActive(false);
		ui_Shotderby.gameObject.SetActive(false);

		root_Search.SetActive(false);
		root_Match.SetActive(false);
		root_NetworkError.SetActive(false);
		gameObject.SetActive(false);
		UI_Account.instance.gameObject.SetActive(false);
		
		root_ShotDerbyIngame.SetActive(true);
		// The in-game UI is initialized before the logic starts the match.
		UI_ShotDerbyIngame.instance.Init_MultiMode();
		logic.Start_MultiMode();
	}
}
