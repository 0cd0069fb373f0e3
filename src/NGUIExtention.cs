/*
 * Offers a static, non-extension call that switches a UISprite's GameObject on or off.
 */
using UnityEngine;

/// <summary>
/// NGUI用（拡張メソッドではない呼び方）
/// </summary>
public static class NGUIExtention
{
	public static void SetActive (UISprite sprite, bool active)
	{
		sprite.gameObject.SetActive (active);
	}
}
