/*
 * Scales UISprites through their transform's localScale, where one is native size.
 */
using UnityEngine;

namespace MyExtensions
{
	/// <summary>
	/// UISpriteの大きさ。大きさはtransformのlocalScaleで持つ（1が原寸）
	/// </summary>
	public static class UISpriteExtensions
	{
		/// <summary>
		/// 画像のピクセルを原寸に戻す
		/// </summary>
		public static void ResetPixcelPerfect (this UISprite sprite)
		{
			sprite.transform.localScale = Vector3.one;
		}

		/// <summary>
		/// 今の大きさをscale倍にする。原寸に対して掛けたいときは先にResetPixcelPerfectを呼ぶ
		/// </summary>
		public static void SetUISpriteSize (this UISprite sprite, float scale)
		{
			Vector3 s = sprite.transform.localScale;
			// Only x and y are multiplied and z is kept. Repeated calls compound, so 2 then 1.5
			// gives 3.
			sprite.transform.localScale = new Vector3 (s.x * scale, s.y * scale, s.z);
		}
	}
}
