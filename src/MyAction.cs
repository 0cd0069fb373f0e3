/*
 * Static helpers for stage scripts: a coroutine that turns a transform's collider off for a while,
 * scene-name checks, two coroutines that slide a UISprite or UI2DSprite to a target local y over
 * time, and one-shot local x or y offsets for GameObjects and sprites. The coroutines only run
 * when handed to a MonoBehaviour's StartCoroutine, while the move helpers act at once and keep the
 * other axes unchanged.
 */
using System;
using System.Collections;
using UnityEngine;

public static class MyAction
{
	/// <summary>
	/// Runs as a coroutine: the collider is off for _time seconds of scaled game time (default 1),
	/// then on again. _hit must carry a Collider, or GetComponent returns null and the enable line
	/// throws.
	/// </summary>
	public static IEnumerator OneTimeColliderOff(Transform _hit
	                                             , float _time = 1.0f)
	{
		_hit.GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds (_time);
		_hit.GetComponent<Collider>().enabled = true;
	}
	
	//シーン名を取得する処理
	public static string GetSceneName()
	{
		return Application.loadedLevelName;
	}
	
	//どこのステージに来てるかわかる
	public static bool isInStage()
	{
		// Compares the first two characters of the scene name with "st", so "st1" counts as a
		// stage. A scene name shorter than two characters makes Substring throw.
		if(GetSceneName().Substring(0, 2) == "st")
		return true;
		
		return false;
	}
	
	//スプライト移動のアニメーション
	public static IEnumerator Move_Y(UISprite _sprite,
	                                 float _time ,
	                                 float _moveValue ,
	                                 Action cb = null)
	{
		float pos = 0;
		float addTime = 0;
		Vector3 orignPos =  _sprite.transform.localPosition;
		float startPos = _sprite.transform.localPosition.y;
		// _moveValue is the absolute target y, not an offset. Mathf.Lerp clamps t to 1, so once
		// addTime passes _time, pos is the target. For example, start 0, target 100, _time 0.5 and
		// 0.1 s frames give roughly 20, 40, 60, 80, 100, 100.
		while (addTime <= _time)
		{
			addTime += Time.deltaTime;
			pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
			_sprite.transform.localPosition = new Vector3(orignPos.x , pos , orignPos.z);
			yield return null;
		}
		// Reapplies the last lerped y, which is already the target after the final pass, before
		// the optional callback runs.
		_sprite.transform.localPosition = new Vector3(orignPos.x , pos , orignPos.z);;
		if(cb!=null)
		cb();
		
	}
	
	//スプライト移動のアニメーション
	public static IEnumerator Move_Y(UI2DSprite _sprite,
	                                 float _time ,
	                                 float _moveValue ,
	                                 Action cb = null)
	{
		float pos = 0;
		float addTime = 0;
		// Same timing and clamping as the UISprite overload above, applied to a UI2DSprite.
		Vector3 orignPos =  _sprite.transform.localPosition;
		float startPos = _sprite.transform.localPosition.y;
		while (addTime <= _time)
		{
			addTime += Time.deltaTime;
			pos = Mathf.Lerp(startPos, _moveValue, addTime / _time);
			_sprite.transform.localPosition = new Vector3(orignPos.x , pos , orignPos.z);
			yield return null;
		}
		_sprite.transform.localPosition = new Vector3(orignPos.x , pos , orignPos.z);;
		if(cb!=null)
		cb();
		
	}
	
	
	
	
	/*---------X軸・Y軸・Z軸の位置を変化させる処理-------------*/
	/*ゲームオブジェクト系*/
	public static void X_Move(GameObject _object , float _value = 0)
	{
		// Adds _value to local x only, so the default 0 leaves the object in place. The tk2dSprite
		// and UISprite overloads do the same through their transform.
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x + _value , _now.y , _now.z);
	}
	
	/*tk2dSprite系*/
	public static void X_Move(tk2dSprite _object , float _value = 0)
	{
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x + _value , _now.y , _now.z);		
	}
	/*UISpiriteオブジェクト*/
	public static void X_Move(UISprite _object , float _value = 0)
	{
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x + _value , _now.y , _now.z);	
	}
	
	/*ゲームオブジェクト系*/
	public static void Y_Move(GameObject _object , float _value = 0)
	{
		// Y counterparts of the X_Move overloads: local y is shifted by _value, and x and z are
		// kept.
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x, _now.y + _value , _now.z);
	}
	
	/*tk2dSpiriteオブジェクト*/
	public static void Y_Move(tk2dSprite _object , float _value = 0)
	{
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x, _now.y + _value , _now.z);
	}
	
	/*UISpiriteオブジェクト*/
	public static void Y_Move(UISprite _object , float _value = 0)
	{
		Vector3 _now = _object.transform.localPosition;
		
		_object.transform.localPosition = new Vector3(_now.x, _now.y + _value , _now.z);
	}
}
