/*
 * Runs screen effects as coroutines on the scene's Effect. It offers one-shot and looping alpha
 * flashes on tk2d sprites, and a fade-out, room move and fade-in sequence that uses UIManager's
 * fade sprite and BtnManager. Each step nests MyEffect.AlphaFade coroutines started on this
 * component.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// シーンに一つ置く演出。コルーチンは呼び出し側がStartCoroutineで回す
/// </summary>
public class Effect : Singleton<Effect>
{
	// 部屋移動の暗転・明転にかける時間
	[SerializeField] float roomFadeTime = 0.5f;

	/// <summary>
	/// 一度だけ光らせる：_inTimeでα255まで、_outTimeでα0まで。
	/// 非アクティブなら点けて光らせ、終われば非アクティブに戻す
	/// </summary>
	public IEnumerator OnceFlushEffect (tk2dSprite _sprite, float _inTime, float _outTime)
	{
		// The starting state is remembered so the sprite ends in the same active state it started
		// in.
		bool wasActive = _sprite.ActiveSelf ();
		if (!wasActive) {
			_sprite.SetActive (true);
		}

		// Alpha is zeroed first so the flash always rises from transparent, even if the sprite was
		// already visible.
		_sprite.InVisible ();
		yield return StartCoroutine (MyEffect.AlphaFade (_sprite, _inTime, 255f));
		yield return StartCoroutine (MyEffect.AlphaFade (_sprite, _outTime, 0f));

		if (!wasActive) {
			_sprite.SetActive (false);
		}
	}

	/// <summary>
	/// ゆっくり明滅し続ける：_upTimeで_maxAまで、_downTimeで_minAまで（αは0～255）。
	/// 止めるにはこのEffectのコルーチンを止める。スプライトが破棄されたら終わる
	/// </summary>
	public IEnumerator LoopSolftFlushEffect (tk2dSprite _sprite, float _maxA, float _minA, float _upTime, float _downTime)
	{
		if (!_sprite.ActiveSelf ()) {
			_sprite.SetActive (true);
		}

		while (_sprite != null) {
			yield return StartCoroutine (MyEffect.AlphaFade (_sprite, _upTime, _maxA));
			// The sprite is checked again between the two fades because it may be destroyed during
			// a fade, and Unity's null comparison treats a destroyed object as null.
			if (_sprite == null) {
				yield break;
			}
			yield return StartCoroutine (MyEffect.AlphaFade (_sprite, _downTime, _minA));
		}
	}

	/// <summary>
	/// 暗転して部屋を移動し、明転してからcbを呼ぶ。
	/// 暗転中は幕(UIManager.fadeAnime)の当たり判定でタップを止める。cbは必ず1フレーム以上後に呼ばれる
	/// </summary>
	public IEnumerator FadingMoveRoom (int _preRoomNo, int _roomNo, Action cb)
	{
		UIManager uiManager = UIManager.Instance;
		UISprite fade = uiManager != null ? uiManager.fadeAnime : null;

		// 暗転
		if (fade != null) {
			if (!fade.ActiveSelf ()) {
				fade.SetActive (true);
			}
			fade.VailCollider ();
			yield return StartCoroutine (MyEffect.AlphaFade (fade, roomFadeTime, 255f));
		}

		BtnManager.Instance.OptionalRroomToMove (_preRoomNo, _roomNo);
		yield return null;

		// 明転
		if (fade != null) {
			yield return StartCoroutine (MyEffect.AlphaFade (fade, roomFadeTime, 0f));
			fade.InVailCollider ();
		}

		if (cb != null) {
			cb ();
		}
	}
}
