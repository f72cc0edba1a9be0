// Stand-in for the 2D UI toolkit: plain widget holders and a position tween that really moves.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	/// <summary>
	/// An empty body: NGUI resizes the sprite to its pixel dimensions here, while this stub leaves
	/// the size as it is.
	/// </summary>
	public void MakePixelPerfect() {}
}

public class UISlicedSprite : UISprite {}

public class UITexture : UIWidget
{
	public Material material;
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
}

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Only a field here: NGUI lays out the children again once this is set, but this stub never
	/// does.
	/// </summary>
	public bool repositionNow;
}

public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition() {}
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite, hoverSprite, pressedSprite;
}

public class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }
	public Method method;
	public float duration = 1;
}

public class TweenAlpha : UITweener {}

// Moves localPosition from where it was to `to` over `duration` seconds of real time.
public class TweenPosition : UITweener
{
	public Vector3 from, to;
	float factor;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition t = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
		t.from = go.transform.localPosition;
		t.to = pos;
		t.duration = duration;
		t.method = Method.Linear;
		t.factor = 0;
		if (duration <= 0f) { go.transform.localPosition = pos; t.enabled = false; }
		else t.enabled = true;
		return t;
	}

	void Update()
	{
		factor = Mathf.Clamp01(factor + EngineHost.FrameTime / duration);
		float f = method == Method.EaseIn ? 1f - (float)System.Math.Sin(0.5 * System.Math.PI * (1f - factor))
			: method == Method.EaseOut ? (float)System.Math.Sin(0.5 * System.Math.PI * factor) : factor;
		transform.localPosition = from + (to - from) * f;
		if (factor >= 1f) enabled = false;
	}
}
