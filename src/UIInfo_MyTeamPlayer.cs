/*
 * Inspector-serialized bundle of eight NGUI sprite references with no logic of its own; whatever
 * reads it decides how they are shown.
 */
using UnityEngine;

[System.Serializable]
public class UIInfo_MyTeamPlayer{
	public UISprite sprite_Red;
	public UISprite sprite_Blue;
	public UISprite sprite_Speed;
	public UISprite sprite_Block;
	public UISprite sprite_Steal;
	public UISprite sprite_Shoot;
	public UISprite sprite_Rebound;
	public UISprite sprite_Agility;
}
