/*
 * Gives NGUI widgets, tk2d sprites and Unity components the same short verbs for activation,
 * colliders, renderers, colour and animation, and each overload forwards to its GameObject. The
 * private helpers SetCollider, SetRenderer and PlayAnimation look up the component on that object
 * and skip it when it is missing, so callers need not know which parts an object carries.
 * GetBitGravity folds an array of Gravity flags into one int.
 */
using UnityEngine;
using NendUnityPlugin.Common;

/// <summary>
/// 表示・当たり判定・色をまとめて切り替える拡張メソッド
/// </summary>
public static class MyExtention
{
	#region ActiveSelf

	public static bool ActiveSelf (this UISprite c)
	{
		return c.gameObject.activeSelf;
	}

	public static bool ActiveSelf (this UI2DSprite c)
	{
		return c.gameObject.activeSelf;
	}

	public static bool ActiveSelf (this UILabel c)
	{
		return c.gameObject.activeSelf;
	}

	public static bool ActiveSelf (this UIPanel c)
	{
		return c.gameObject.activeSelf;
	}

	public static bool ActiveSelf (this tk2dSprite c)
	{
		return c.gameObject.activeSelf;
	}

	#endregion

	#region SetActive

	public static void SetActive (this UISprite c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this UI2DSprite c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this UILabel c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this UIPanel c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this tk2dSprite c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this SpriteRenderer c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	public static void SetActive (this Transform c, bool active)
	{
		c.gameObject.SetActive (active);
	}

	#endregion

	#region Collider

	// 同じオブジェクトのCollider、Collider2D（片方だけでも両方でも）を切り替える
	static void SetCollider (GameObject _obj, bool _enabled)
	{
		// Both 3D and 2D colliders are handled, and an object with neither is left unchanged
		// without error.
		Collider col = _obj.GetComponent<Collider> ();
		if (col != null) {
			col.enabled = _enabled;
		}

		Collider2D col2D = _obj.GetComponent<Collider2D> ();
		if (col2D != null) {
			col2D.enabled = _enabled;
		}
	}

	public static void VailCollider (this UISprite c)
	{
		SetCollider (c.gameObject, true);
	}

	public static void VailCollider (this UI2DSprite c)
	{
		SetCollider (c.gameObject, true);
	}

	public static void VailCollider (this tk2dSprite c)
	{
		SetCollider (c.gameObject, true);
	}

	public static void VailCollider (this GameObject c)
	{
		SetCollider (c, true);
	}

	public static void InVailCollider (this UISprite c)
	{
		SetCollider (c.gameObject, false);
	}

	public static void InVailCollider (this UI2DSprite c)
	{
		SetCollider (c.gameObject, false);
	}

	public static void InVailCollider (this tk2dSprite c)
	{
		SetCollider (c.gameObject, false);
	}

	public static void InVailCollider (this GameObject c)
	{
		SetCollider (c, false);
	}

	public static void InVailCollider (this Transform c)
	{
		SetCollider (c.gameObject, false);
	}

	#endregion

	#region Vaild / Invaild

	// 押せるボタン：当たり判定あり、白
	public static void Vaild (this UISprite c)
	{
		// Vaild and Invaild pair collider state with tint, so a disabled button both stops taps
		// and looks greyed. Vaild sets the whole colour to white, alpha included.
		SetCollider (c.gameObject, true);
		c.color = Color.white;
	}

	public static void Vaild (this UI2DSprite c)
	{
		SetCollider (c.gameObject, true);
		c.color = Color.white;
	}

	public static void Vaild (this tk2dSprite c)
	{
		SetCollider (c.gameObject, true);
		c.color = Color.white;
	}

	// 押せないボタン：当たり判定なし、グレー
	public static void Invaild (this UISprite c)
	{
		SetCollider (c.gameObject, false);
		// Gray is (0.5, 0.5, 0.5, 1), so this also makes a faded-out sprite opaque again.
		c.color = Color.gray;
	}

	public static void Invaild (this UI2DSprite c)
	{
		SetCollider (c.gameObject, false);
		c.color = Color.gray;
	}

	public static void Invaild (this tk2dSprite c)
	{
		SetCollider (c.gameObject, false);
		c.color = Color.gray;
	}

	#endregion

	#region Renderer

	/// <summary>
	/// Rendererが有効か（Rendererが無ければfalse）
	/// </summary>
	public static bool isRenderer (this tk2dSprite c)
	{
		Renderer r = c.GetComponent<Renderer> ();
		// Returns false rather than throwing when no Renderer is attached.
		return r != null && r.enabled;
	}

	static void SetRenderer (GameObject _obj, bool _enabled)
	{
		// Hiding through the Renderer keeps the object active, so its scripts and colliders keep
		// running, unlike SetActive(false).
		Renderer r = _obj.GetComponent<Renderer> ();
		if (r != null) {
			r.enabled = _enabled;
		}
	}

	public static void Show (this tk2dSprite c)
	{
		SetRenderer (c.gameObject, true);
	}

	public static void Show (this Transform c)
	{
		SetRenderer (c.gameObject, true);
	}

	public static void Hide (this tk2dSprite c)
	{
		SetRenderer (c.gameObject, false);
	}

	/// <summary>
	/// 出現させる：アクティブにして表示し、当たり判定も有効にする
	/// </summary>
	public static void Enable (this tk2dSprite c)
	{
		// Enable covers all three switches that Hide, InVailCollider and SetActive(false) turn
		// off, so it brings back a sprite hidden by any of them.
		if (!c.gameObject.activeSelf) {
			c.gameObject.SetActive (true);
		}
		SetRenderer (c.gameObject, true);
		SetCollider (c.gameObject, true);
	}

	#endregion

	#region Color

	// α値だけ0にする（色はそのまま）
	public static void InVisible (this UISprite c)
	{
		// Only alpha changes: a red (1,0,0,1) becomes (1,0,0,0), so fading alpha back up restores
		// the original tint.
		c.color = new Color (c.color.r, c.color.g, c.color.b, 0);
	}

	public static void InVisible (this UILabel c)
	{
		c.color = new Color (c.color.r, c.color.g, c.color.b, 0);
	}

	public static void InVisible (this tk2dSprite c)
	{
		c.color = new Color (c.color.r, c.color.g, c.color.b, 0);
	}

	public static void White (this UISprite c)
	{
		c.color = Color.white;
	}

	public static void White (this UI2DSprite c)
	{
		c.color = Color.white;
	}

	public static void Gray (this UISprite c)
	{
		c.color = Color.gray;
	}

	public static void Black (this tk2dSprite c)
	{
		// This is opaque black, and unlike InVisible it overwrites the RGB.
		c.color = new Color (0, 0, 0, 1f);
	}

	#endregion

	#region Animation

	// オブジェクトについているAnimationを再生
	static void PlayAnimation (GameObject _obj)
	{
		Animation anime = _obj.GetComponent<Animation> ();
		if (anime != null) {
			// Plays the Animation's default clip and does nothing when no Animation is attached.
			anime.Play ();
		}
	}

	public static void PlayAnime (this UISprite c)
	{
		PlayAnimation (c.gameObject);
	}

	public static void PlayAnime (this tk2dSprite c)
	{
		PlayAnimation (c.gameObject);
	}

	public static void PlayAnime (this tk2dCamera c)
	{
		PlayAnimation (c.gameObject);
	}

	public static void PlayAnime (this SpriteRenderer c)
	{
		PlayAnimation (c.gameObject);
	}

	public static void PlayAnime (this Transform c)
	{
		PlayAnimation (c.gameObject);
	}

	#endregion

	/// <summary>
	/// 配置指定のフラグをまとめる（ビットOR）
	/// </summary>
	public static int GetBitGravity (Gravity[] gravity)
	{
		// The result starts at 0, so an empty array yields 0 (no flags). For example, {LEFT, TOP}
		// gives 1 | 2 = 3, and a repeated flag leaves the result unchanged.
		int bit = 0;
		for (int i = 0; i < gravity.Length; i++) {
			bit |= (int)gravity [i];
		}
		return bit;
	}
}
