// Stand-in for NGUI (UI widgets): plain components holding the values the game sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of every NGUI rect (widgets and panels).</summary>
public abstract class UIRect : MonoBehaviour
{
}

/// <summary>A drawable widget; only its tint is kept.</summary>
public class UIWidget : UIRect
{
    public Color color { get; set; } = Color.white;
}

public abstract class UIBasicSprite : UIWidget
{
}

/// <summary>Atlas sprite: the sprite name is kept.</summary>
public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

/// <summary>Sprite drawn from a Unity 2D sprite asset.</summary>
public class UI2DSprite : UIBasicSprite
{
}

/// <summary>Text widget: text and font size are kept.</summary>
public class UILabel : UIWidget
{
    public string text { get; set; } = "";
    public int fontSize { get; set; } = 16;
}

public class UIPanel : UIRect
{
}

/// <summary>Scroll view: Scroll(amount) moves the view's local position in x by the amount.</summary>
public class UIScrollView : MonoBehaviour
{
    public void Scroll(float delta)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x + delta, p.y, p.z);
    }
}

/// <summary>Event trigger: whoever dispatches a trigger sets current to the trigger being fired.</summary>
public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;
}

public class UICamera : MonoBehaviour
{
}

/// <summary>Text input field (the game only holds a reference to it).</summary>
public class UIInput : MonoBehaviour
{
}
