/*
 * Static helpers for a Unity game: a PlayerPrefs flag for the review prompt, small value and name
 * utilities, and coroutine effects for sprites, labels and audio. The effects are IEnumerators
 * that do nothing until a MonoBehaviour runs them with StartCoroutine. Fades advance once per
 * frame by Time.deltaTime, take their targets on a 0–255 scale, set the exact target at the end
 * and only then call an optional callback. Each overload group repeats one body for
 * SpriteRenderer, tk2dSprite and the UI widget types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MyEffect  {

	/// <summary>
	/// レビュー催促文を表示しない以降を登録
	/// </summary>
	public static void SetReviewMemory(){
		// Stores the marker that isReviewed compares against; TitleManager writes the same key and
		// value directly, so the two must change together.
		PlayerPrefs.SetString ("AnswerReview", "ReviewOK");
	}

	/// <summary>
	/// レビュー催促文を表示しない以降をチェック
	/// </summary>
	public static bool isReviewed(){
		// A missing key yields an empty string, so this returns true only after exactly "ReviewOK"
		// has been saved under "AnswerReview".
		string reviewAnswer = PlayerPrefs.GetString ("AnswerReview", string.Empty);
		if (reviewAnswer == "ReviewOK") {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// 値を　初期化する
	/// </summary>
	public static void ResetValue(params object[] _value){
		// Writes a boxed int 0 into each slot of the params array; when the caller passes an
		// existing object[], that array's elements are overwritten.
		for (int i = 0; i < _value.Length; i++) {
			_value [i] = 0;
		}
	}
	
	/// <summary>
	/// Parses the name from index _no to its end, e.g. name "Panel12" with _no 5 gives "12" and
	/// returns 12; a non-numeric suffix throws FormatException and an _no past the name length
	/// throws ArgumentOutOfRangeException.
	/// </summary>
	public static int GetObjectNo(Transform _hit,int _no){
		return int.Parse (_hit.name.Substring (_no));
	}

	/// <summary>
	/// 値を　初期化する
	/// </summary>
	public static void ResetValue(params string[] _value){
		// Same as the object version, but each slot becomes string.Empty.
		for (int i = 0; i < _value.Length; i++) {
			_value [i] = string.Empty;
		}
	}
	
	/// <summary>
	/// Calls the InVailCollider extension on each argument in order; the tk2dSprite and UISprite
	/// overloads below do the same for those types.
	/// </summary>
	public static void InvailCollider(params GameObject[] _sprite){
		for (int i = 0; i < _sprite.Length; i++) {
			_sprite[i].InVailCollider();


		}
	}
	
	public static void InvailCollider(params tk2dSprite[] _sprite){
		for (int i = 0; i < _sprite.Length; i++) {
			_sprite[i].InVailCollider();


		}
	}
	
	
	public static void InvailCollider(params UISprite[] _sprite){
		for (int i = 0; i < _sprite.Length; i++) {
			_sprite[i].InVailCollider();
			
			
		}
	}

	/// <summary>
	/// Activeが消えるスプライトを　点滅
	/// </summary>
	public static IEnumerator RedFlush(tk2dSprite _sprite,int _flushCount = 10)
	{
		// Activates the sprite first so the blinking is visible even if it started inactive.
		if (!_sprite.ActiveSelf()) {
			_sprite.SetActive(true);
		}
		
		
		// A fixed red tint that stays on the sprite after the coroutine ends.
		_sprite.color = new Color(0.77254903f, 0.06666667f, 0.06666667f);
		
		// Each pass flips the renderer between hidden and shown, then waits 0.05 s, so the default
		// 10 passes take about 0.5 s.
		for (int i = 0; i < _flushCount; i++) {
			
			if(_sprite.isRenderer())
			{
				_sprite.Hide();
			}
			else
			{
				_sprite.Show();
			}
			yield return new WaitForSeconds(0.05f);
		}
		
		// Forcing Show before deactivating means a later SetActive(true) does not bring back a
		// hidden renderer.
		_sprite.Show();
		
		if (_sprite.ActiveSelf()) {
			_sprite.SetActive(false);
		}
	}
	
	

	
	/// <summary>
	/// Same sequence as RedFlush with a white tint, which likewise stays after the effect.
	/// </summary>
	public static IEnumerator WhiteFlush(tk2dSprite _sprite,int _flushCount = 10)
	{
		if (!_sprite.ActiveSelf()) {
			_sprite.SetActive(true);
		}
		
		
		_sprite.color = Color.white;
		
		for (int i = 0; i < _flushCount; i++) {
			
			if(_sprite.isRenderer())
			{
				_sprite.Hide();
			}
			else
			{
				_sprite.Show();
			}
			yield return new WaitForSeconds(0.05f);
		}
		
		_sprite.Show();
		
		if (_sprite.ActiveSelf()) {
			_sprite.SetActive(false);
		}
	}
	




	/// <summary>
	/// Random.Range(0, 100) returns 0 to 99, so the loop condition never fails and the coroutine
	/// runs until its owner stops it; each frame the sprite shows when the roll is at least _rate,
	/// e.g. the default 30 shows it on about 70 of 100 frames.
	/// </summary>
	public static IEnumerator RandomFlushEffect(tk2dSprite _sprite,int _rate = 30){

		int no = 0;
		
		while(no > -1)
		{
			Debug.Log("move ============== ");
			no = UnityEngine.Random.Range(0, 100);
			
			if(no >= _rate)
			{
				_sprite.Show();
			}
			else
			{
				_sprite.Hide();
			}
			
			yield return null;
		}
	}



	/// <summary>
	/// スケールアップして戻る
	/// </summary>
	public static IEnumerator TapScaleEffect(tk2dSprite _sprite){
		// The original scale is kept for restoring; z is set to 1 both times, whatever it was
		// before.
		Vector3 originScale = _sprite.scale;

		_sprite.InVailCollider ();
		// Enlarges x and y by 10 percent, e.g. (2, 2, 1) becomes (2.2, 2.2, 1), after the collider
		// call so the sprite cannot be tapped again mid-effect.
		_sprite.scale = new Vector3 (_sprite.scale.x * 1.1f, _sprite.scale.y * 1.1f, 1);
		
		yield return new WaitForSeconds (0.1f);
		
		_sprite.scale = new Vector3 (originScale.x, originScale.y, 1);
		
		// Taps are re-enabled only after the scale is restored.
		_sprite.VailCollider ();
	}


	/// <summary>
	/// Soundのフェードイン
	/// </summary>
	public static IEnumerator SoundFade(string _name,float _time,float _targetV = 0,Action cb = null)
	{
		float addTime = 0;
		// Starts from the category's current volume, so a new fade continues from where the last
		// left off.
		float startVolume = AudioController.GetCategoryVolume (_name);
		while(addTime <= _time)
		{
			addTime += Time.deltaTime;
			
			// Mathf.Lerp clamps t to 0..1, so the frame where addTime passes _time lands on the
			// target instead of overshooting.
			float v = Mathf.Lerp(startVolume, _targetV, addTime / _time);
			
			AudioController.SetCategoryVolume(_name,v);
			yield return null;
		}
		// Sets the target explicitly after the loop, then runs the callback.
		AudioController.SetCategoryVolume(_name,_targetV);
		
		if (cb != null) 
		{
			cb();
		}
	}
	
	
	//------------------------------------
	// _sprite 　フェードさせる Sprite
	// _time    Fadeにかける時間
	// _targetA  Fade終了後のα値
	//------------------------------------
	public static IEnumerator AlphaFade( SpriteRenderer _sprite, float _time,float _targetA = 255 ,Action cb = null )
	{
		// The start alpha is read on Unity's 0..1 scale, while _targetA is divided by 255, e.g.
		// 255 gives 1 (opaque), 0 fully transparent, 128 about 0.502.
		float	addTime		= 0;
		var startA = _sprite.color.a;
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float a = Mathf.Lerp( startA,  _targetA / 255f, addTime / _time );
			
			// Only alpha changes; r, g and b are re-read each frame, so a color change made
			// elsewhere during the fade is kept.
			_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			
			yield return	null;
		}
		
		// Setting the exact target before the callback lets callers chain actions such as a scene
		// load once the fade is complete.
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA  / 255f );
		
		if (cb != null) {
			cb();
		}
	}
	
	/// <summary>
	/// Same fade as the SpriteRenderer version; the UI2DSprite, UISprite and UILabel overloads
	/// below repeat it line for line.
	/// </summary>
	public static IEnumerator AlphaFade(tk2dSprite _sprite,float _time,float _targetA = 255 ,Action cb = null){
		float	addTime		= 0;
		var startA = _sprite.color.a;
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float a = Mathf.Lerp( startA,  _targetA / 255f, addTime / _time );
			
			_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA  / 255f );
		
		if (cb != null) {
			cb();
		}
	}
	
	public static IEnumerator AlphaFade(UI2DSprite _sprite,float _time,float _targetA = 255 ,Action cb = null){
		float	addTime		= 0;
		var startA = _sprite.color.a;
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float a = Mathf.Lerp( startA,  _targetA / 255f, addTime / _time );
			
			_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA  / 255f );
		
		if (cb != null) {
			cb();
		}
	}
	
	public static IEnumerator AlphaFade(UISprite _sprite,float _time,float _targetA = 255 ,Action cb = null){
		float	addTime		= 0;
		var startA = _sprite.color.a;
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float a = Mathf.Lerp( startA,  _targetA / 255f, addTime / _time );
			
			_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA  / 255f );
		
		if (cb != null) {
			cb();
		}
	}
	
	public static IEnumerator AlphaFade(UILabel _sprite,float _time,float _targetA = 255 ,Action cb = null){
		float	addTime		= 0;
		var startA = _sprite.color.a;
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float a = Mathf.Lerp( startA,  _targetA / 255f, addTime / _time );
			
			_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_sprite.color.r,_sprite.color.g,_sprite.color.b, _targetA  / 255f );
		
		if (cb != null) {
			cb();
		}
	}
	

	
		
	
	
	/// <summary>
	/// Fades r, g and b from their current values toward 0–255 targets, e.g. _targetR 128 ends near
	/// 0.502, while alpha is re-read each frame and kept; the overloads below repeat this for
	/// tk2dSprite, UISprite and UILabel.
	/// </summary>
	public static IEnumerator ColorFade( SpriteRenderer _sprite, float _time,float _targetR = 255,float _targetG = 255,float _targetB = 255 ,Action cb = null )
	{		
		float addTime = 0;		
		var startR  = _sprite.color.r;
		var startG  = _sprite.color.g;
		var startB  = _sprite.color.b;

		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			float r = Mathf.Lerp( startR,  _targetR / 255f, addTime / _time );
			float g = Mathf.Lerp( startG,  _targetG / 255f, addTime / _time );
			float b = Mathf.Lerp( startB,  _targetB / 255f, addTime / _time );
			
			_sprite.color = new Color(r,g,b,_sprite.color.a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_targetR / 255f ,_targetG / 255f, _targetB / 255f, _sprite.color.a );
		
		if (cb != null) {
			cb();
		}
	}
	
	
	public static IEnumerator ColorFade( tk2dSprite _sprite, float _time,float _targetR = 255,float _targetG = 255,float _targetB = 255 ,Action cb = null )
	{		
		float addTime = 0;		
		var startR  = _sprite.color.r;
		var startG  = _sprite.color.g;
		var startB  = _sprite.color.b;
		
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			
	
			float r = Mathf.Lerp( startR,  _targetR / 255f, addTime / _time );
			float g = Mathf.Lerp( startG,  _targetG / 255f, addTime / _time );
			float b = Mathf.Lerp( startB,  _targetB / 255f, addTime / _time );
			
			_sprite.color = new Color(r,g,b,_sprite.color.a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_targetR / 255f ,_targetG / 255f, _targetB / 255f, _sprite.color.a );
		if (cb != null) {
			cb();
		}
	}
	
	
	
	public static IEnumerator ColorFade( UISprite _sprite, float _time,float _targetR = 255,float _targetG = 255,float _targetB = 255 ,Action cb = null )
	{		
		float addTime = 0;		
		var startR  = _sprite.color.r;
		var startG  = _sprite.color.g;
		var startB  = _sprite.color.b;
		
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			
			
			float r = Mathf.Lerp( startR,  _targetR / 255f, addTime / _time );
			float g = Mathf.Lerp( startG,  _targetG / 255f, addTime / _time );
			float b = Mathf.Lerp( startB,  _targetB / 255f, addTime / _time );
			
			_sprite.color = new Color(r,g,b,_sprite.color.a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_targetR / 255f ,_targetG / 255f, _targetB / 255f, _sprite.color.a );
		if (cb != null) {
			cb();
		}
	}
	

	
	public static IEnumerator ColorFade( UILabel _sprite, float _time,float _targetR = 255,float _targetG = 255,float _targetB = 255 ,Action cb = null )
	{		
		float addTime = 0;		
		var startR  = _sprite.color.r;
		var startG  = _sprite.color.g;
		var startB  = _sprite.color.b;
		
		
		while( addTime <= _time )
		{
			addTime	+= Time.deltaTime;
			
			

			float r = Mathf.Lerp( startR,  _targetR / 255f, addTime / _time );
			float g = Mathf.Lerp( startG,  _targetG / 255f, addTime / _time );
			float b = Mathf.Lerp( startB,  _targetB / 255f, addTime / _time );
			
			_sprite.color = new Color(r,g,b,_sprite.color.a);
			
			yield return	null;
		}
		
		_sprite.color = new Color(_targetR / 255f ,_targetG / 255f, _targetB / 255f, _sprite.color.a );
		if (cb != null) {
			cb();
		}
	}
	








	/// <summary>
	/// 一時的にグレー表示にして colliderを無効にし
	/// 指定時間後に　colliderを復活させる
	/// </summary>
	public static IEnumerator OneTimeColliderOff(tk2dSprite _sprite,float _time){
		// Gray marks the sprite as disabled while any 3D Collider and 2D Collider2D on it are
		// switched off; a sprite with neither is only tinted.
		_sprite.color = Color.gray;
		
		if (_sprite.GetComponent<Collider> () != null) {
			_sprite.GetComponent<Collider>().enabled = false;			
		}
		
		if(_sprite.GetComponent<Collider2D>() != null)
		{
			_sprite.GetComponent<Collider2D>().enabled = false;
		}
		
		
		yield return new WaitForSeconds (_time);
		
		
		if(_sprite.GetComponent<Collider>() != null)
		{
			_sprite.GetComponent<Collider>().enabled = true;
		}
		
		if(_sprite.GetComponent<Collider2D>() != null)
		{
			_sprite.GetComponent<Collider2D>().enabled = true;
		}
		
		// The sprite ends white, not its earlier color.
		_sprite.color = Color.white;
	}
	
	
	/// <summary>
	/// Same sequence as the tk2dSprite overload, for a UISprite.
	/// </summary>
	public static IEnumerator OneTimeColliderOff(UISprite _sprite,float _time){
		_sprite.color = Color.gray;
		
		if (_sprite.GetComponent<Collider> () != null) {
			_sprite.GetComponent<Collider>().enabled = false;			
		}
		
		if(_sprite.GetComponent<Collider2D>() != null)
		{
			_sprite.GetComponent<Collider2D>().enabled = false;
		}
		
		
		yield return new WaitForSeconds (_time);
		
		
		if(_sprite.GetComponent<Collider>() != null)
		{
			_sprite.GetComponent<Collider>().enabled = true;
		}
		
		if(_sprite.GetComponent<Collider2D>() != null)
		{
			_sprite.GetComponent<Collider2D>().enabled = true;
		}
		
		_sprite.color = Color.white;
	}
}
