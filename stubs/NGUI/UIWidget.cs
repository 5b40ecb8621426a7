// Stand-in for NGUI's widgets (UIWidget, UISprite, UILabel), UIPanel, UIScrollView and UIButton:
// the state src/ reads and writes, without any drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	// Of two widgets, the one of greater depth lies in front.
	public int depth;

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	// There is no art to measure, so the size stays as it is.
	public virtual void MakePixelPerfect()
	{
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
	float mFill = 1f;

	public float fillAmount
	{
		get { return mFill; }
		set { mFill = Mathf.Clamp01(value); }
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UIPanel : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;
	bool mWoke;

	protected void Awake()
	{
		if (!mWoke)
		{
			mWoke = true;
			mStart = transform.localPosition;
		}
	}

	// Puts the content back where it was when the view first woke.
	public void ResetPosition()
	{
		Awake();
		transform.localPosition = mStart;
	}
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	bool mEnabled = true;
	string mNormal;

	// A disabled button has its collider off and its sprite in disabledColor.
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && mEnabled && (c == null || c.enabled);
		}
		set
		{
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null)
			{
				c.enabled = value;
			}
			UISprite s = GetComponent<UISprite>();
			if (s != null)
			{
				s.color = value ? defaultColor : disabledColor;
			}
		}
	}

	public string normalSprite
	{
		get
		{
			UISprite s = GetComponent<UISprite>();
			return mNormal ?? (s != null ? s.spriteName : null);
		}
		set
		{
			mNormal = value;
			UISprite s = GetComponent<UISprite>();
			if (s != null)
			{
				s.spriteName = value;
			}
		}
	}
}
