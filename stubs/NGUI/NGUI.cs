// Plain stand-in for the NGUI widgets the scripts use (UIWidget, UILabel, UISprite, UITexture,
// UIPanel, UICamera, UIToggle): it keeps their state and draws nothing. Not NGUI.
using UnityEngine;

/// <summary>
/// A widget shows while its object is active and its own and its panels' alpha are above 0.
/// </summary>
public class UIWidget : MonoBehaviour
{
	public float alpha = 1f;
	int size = 100;

	public virtual int width { get { return size; } set { size = value; } }

	public UIPanel panel
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null) return p;
			}
			return null;
		}
	}

	public bool isVisible
	{
		get
		{
			if (!gameObject.activeInHierarchy || alpha <= 0f) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel p = t.GetComponent<UIPanel>();
				if (p != null && p.alpha <= 0f) return false;
			}
			return true;
		}
	}
}

/// <summary>
/// Its width follows its text, 16 pixels a character, and its text is laid out on one line.
/// </summary>
public class UILabel : UIWidget
{
	public string text;

	public override int width { get { return text.Length * 16; } set { } }

	public string processedText { get { return text; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
	public Material material;
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;

	/// <summary>
	/// Nothing is drawn here, so there is nothing to rebuild.
	/// </summary>
	public void SetDirty()
	{
	}

	public void Refresh()
	{
	}
}

/// <summary>
/// Takes taps while enabled; its Camera sits on the same object.
/// </summary>
public class UICamera : MonoBehaviour
{
}

public class UIToggle : MonoBehaviour
{
}
