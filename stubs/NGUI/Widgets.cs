// Stand-in for NGUI (the UI library the scenes use): widgets that hold what they show (text, sprite names,
// colours, slider values), UICheckbox with its radio groups, UIGrid, the tweeners and the small helpers
// the scripts call. Nothing is drawn; player/ prints what they hold.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	public string spriteName = "";

	public virtual Type type { get { return Type.Simple; } }
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}

public class UIFilledSprite : UISprite
{
	public override Type type { get { return Type.Filled; } }
}

public class UISlider : MonoBehaviour
{
	public float sliderValue;
}

/// <summary>A click toggles it while it is enabled; a change sends OnActivate(bool) to its object. In a radio
/// group, checking one unchecks the others and unchecking is ignored.</summary>
public class UICheckbox : MonoBehaviour
{
	public Transform radioButtonRoot;
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (radioButtonRoot == null || value) Set(value); }
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}

	void Set(bool state)
	{
		if (mChecked == state) return;
		mChecked = state;
		if (state && radioButtonRoot != null)
		{
			foreach (Transform t in radioButtonRoot)
			{
				UICheckbox other = t.GetComponent<UICheckbox>();
				if (other != null && other != this) other.Set(false);
			}
		}
		gameObject.SendMessage("OnActivate", state, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 100f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform t in transform) t.localPosition = new Vector3(i++ * cellWidth, 0f, 0f);
	}
}

public static class UICamera
{
	public static RaycastHit lastHit;
}

public static class NGUITools
{
	/// <summary>min and max inclusive, as NGUI's.</summary>
	public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }

	public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
}

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
	{
		return new Bounds(root.InverseTransformPoint(child.position), Vector3.zero);
	}
}
