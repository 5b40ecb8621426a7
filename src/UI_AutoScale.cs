/*
 * Scales the object on enable by how the screen's height-to-width ratio compares with 576/1024. A
 * 768x1024 screen gives 0.75; onlyWidth keeps Y at 1.
 */
using UnityEngine;

public class UI_AutoScale : MonoBehaviour 
{
	public bool onlyWidth;

	void OnEnable()
	{
		Set_Res();
	}

	void Set_Res()
	{
		float origProp = 576f / 1024f;
		float nowProp = (float)Screen.height / Screen.width;
		float scaleRate = origProp / nowProp;
		if(!onlyWidth)
		{
			transform.localScale = new Vector3(scaleRate, scaleRate, scaleRate);
		}
		else
		{
			transform.localScale = new Vector3(scaleRate, 1, scaleRate);	
		}
	}
}
