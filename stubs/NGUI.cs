// Stand-in for the NGUI toolkit: only the members that the game's scripts call, doing their work.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;

	// Clamped to 0..1, as NGUI's.
	public float alpha { get { return mAlpha; } set { mAlpha = System.Math.Clamp (value, 0f, 1f); } }
}

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
	float mValue;

	// Clamped to 0..1, as NGUI's.
	public float value { get { return mValue; } set { mValue = System.Math.Clamp (value, 0f, 1f); } }
}

public class UIButton : MonoBehaviour
{
	// The button being clicked; set before its click's method is called.
	public static UIButton current;
}

// Plays toward its end (Play) or back toward its start (PlayReverse), after the delay, over the duration.
// An enabled tween plays forward from the start of the scene.
public abstract class UITweener : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 1f;
	public float delay;
	float factor;
	float wait;
	bool forward = true;

	public void Play ()
	{
		Play (true);
	}

	public void PlayReverse ()
	{
		Play (false);
	}

	void Play (bool forwards)
	{
		forward = forwards;
		wait = delay;
		enabled = true;
	}

	protected void Update ()
	{
		if ((wait -= Time.deltaTime) > 0f)
			return;
		factor = System.Math.Clamp (factor + (forward ? 1 : -1) * Time.deltaTime / duration, 0f, 1f);
		OnUpdate (Vector3.Lerp (from, to, factor));
		if (factor == (forward ? 1f : 0f))
			enabled = false;
	}

	protected abstract void OnUpdate (Vector3 value);
}

public class TweenPosition : UITweener
{
	protected override void OnUpdate (Vector3 value)
	{
		transform.localPosition = value;
	}
}

public class TweenScale : UITweener
{
	protected override void OnUpdate (Vector3 value)
	{
		transform.localScale = value;
	}
}

// While enabled, it springs its position to the target.
public class SpringPanel : MonoBehaviour
{
	public static SpringPanel instance;
	public Vector3 target;

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		transform.localPosition = Vector3.Lerp (transform.localPosition, target, 10f * Time.deltaTime);
	}
}
