/*
 * Checks the static helpers of MyEffect, MyAction, MyStringBuild and MyMath. Each test starts a
 * fresh app with Scene.New and runs the coroutine helpers on a Host component. It then moves
 * simulated time forward with Engine.Run and asserts where the objects ended up. Fades and moves
 * are checked both midway and after their duration, so a timing change shows up as a midway value
 * out of range. The last tests cover plain helpers: object numbers from names, string building,
 * absolute values, the review flag in prefs, stage detection from the scene name, and
 * ToolBarManager's placement on load.
 */
using UnityEngine;

public class HelperTests
{
	/// <summary>
	/// A concrete component with no behaviour of its own, added only so the helper coroutines have
	/// an owner to run on.
	/// </summary>
	class Host : MonoBehaviour { }

	/// <summary>A fresh app with a script to run the helper coroutines on, as the game's scripts do.</summary>
	static MonoBehaviour New()
	{
		Scene.New();
		return Scene.Obj("Host").AddComponent<Host>();
	}

	[Fact]
	public void FadesEndOnTheirTargetsAndCallBack()
	{
		var host = New();
		var label = Scene.Make<UISprite>("Label");
		var sprite = Scene.Make<tk2dSprite>("Sprite");
		// Alpha 0.3 is expected unchanged at the end, because ColorFade's target 255, 0, 0 only
		// covers red, green and blue.
		sprite.color = new Color(0, 1, 1, 0.3f);
		int done = 0;
		// Fades the label's alpha to 128/255 over 0.5 s. From a start of 1, halfway is about (1 +
		// 0.502) / 2 ≈ 0.75, inside the 0.7–0.8 window checked at 0.25 s.
		host.StartCoroutine(MyEffect.AlphaFade(label, 0.5f, 128, () => done++));
		host.StartCoroutine(MyEffect.ColorFade(sprite, 0.5f, 255, 0, 0, () => done++));
		Engine.Run(0.25f);
		Assert.InRange(label.color.a, 0.7f, 0.8f);
		// After 0.25 + 0.4 = 0.65 s, past both 0.5 s durations, each fade must land exactly on its
		// target and fire its callback once, making done 2.
		Engine.Run(0.4f);
		Assert.Equal(128 / 255f, label.color.a);
		Assert.Equal(new Color(1, 0, 0, 0.3f), sprite.color);
		Assert.Equal(2, done);
	}

	[Fact]
	public void FlushesLeaveTheSpriteInactiveAndShown()
	{
		var host = New();
		var red = Scene.Make<tk2dSprite>("Red");
		// Red starts inactive; the check at 0.1 s shows RedFlush activates it first.
		red.gameObject.SetActive(false);
		var white = Scene.Make<tk2dSprite>("White");
		host.StartCoroutine(MyEffect.RedFlush(red));
		host.StartCoroutine(MyEffect.WhiteFlush(white, 3));
		Engine.Run(0.1f);
		Assert.True(red.gameObject.activeSelf);
		Engine.Run(0.6f);
		// After 0.7 s in all, both flushes leave the object deactivated but its renderer enabled,
		// so a later SetActive(true) shows it at once.
		Assert.All(new[] { red, white }, s => Assert.Equal((false, true), (s.gameObject.activeSelf, s.GetComponent<Renderer>().enabled)));
		Assert.Equal(new Color(0.77254903f, 0.06666667f, 0.06666667f), red.color);
		Assert.Equal(Color.white, white.color);
	}

	[Fact]
	public void TapScaleAndColliderOffsUndoThemselves()
	{
		var host = New();
		var sprite = Scene.Make<tk2dSprite>("Sprite");
		sprite.scale = new Vector3(2, 2, 1);
		var button = Scene.Make<UISprite>("Button");
		var door = Scene.Make<tk2dSprite>("Door");
		host.StartCoroutine(MyEffect.TapScaleEffect(sprite));
		host.StartCoroutine(MyEffect.OneTimeColliderOff(button, 0.5f));
		host.StartCoroutine(MyAction.OneTimeColliderOff(door.transform, 0.3f));
		// Checked before any frame runs. StartCoroutine runs a coroutine up to its first yield, so
		// the first step has already applied: scale 2 becomes 2.2 (×1.1), and the colliders are
		// switched off.
		Assert.Equal((new Vector3(2.2f, 2.2f, 1), false), (sprite.scale, sprite.GetComponent<Collider>().enabled));
		// On a UI widget, OneTimeColliderOff also turns the widget gray while the collider is off.
		Assert.Equal((Color.gray, false), (button.color, button.GetComponent<Collider2D>().enabled));
		Assert.False(door.GetComponent<Collider>().enabled);
		// At 0.2 s the tap scale has restored scale 2 and its collider, while the button's 0.5 s
		// wait is still running.
		Engine.Run(0.2f);
		Assert.Equal((new Vector3(2, 2, 1), true), (sprite.scale, sprite.GetComponent<Collider>().enabled));
		Assert.False(button.GetComponent<Collider2D>().enabled);
		// By 0.6 s both the 0.5 s button timer and the 0.3 s door timer have expired.
		Engine.Run(0.4f);
		Assert.Equal((Color.white, true), (button.color, button.GetComponent<Collider2D>().enabled));
		Assert.True(door.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void MovesEndOnTheirTargets()
	{
		var host = New();
		var eye = Scene.Make<UISprite>("Eye", null, 3, 10, 1);
		int done = 0;
		host.StartCoroutine(MyAction.Move_Y(eye, 0.5f, 40, () => done++));
		Engine.Run(0.25f);
		// The move goes from y 10 to 40 over 0.5 s. The 20–30 window around halfway brackets 25
		// and allows for frame steps.
		Assert.InRange(eye.transform.localPosition.y, 20, 30);
		Engine.Run(0.4f);
		Assert.Equal((new Vector3(3, 40, 1), 1), (eye.transform.localPosition, done));
		var go = Scene.Obj("Go", null, 1, 2);
		// X_Move and Y_Move apply at once, without a coroutine, adding to the local position: 1 +
		// 5 = 6 and 40 − 2 = 38.
		MyAction.X_Move(go, 5);
		MyAction.Y_Move(eye, -2);
		Assert.Equal(new Vector3(6, 2), go.transform.localPosition);
		Assert.Equal(new Vector3(3, 38, 1), eye.transform.localPosition);
	}

	[Fact]
	public void NamesTextNumbersAndReviewMemory()
	{
		Scene.New();
		// Expects 12 from "Pin12" with 3, the length of the text before the digits.
		Assert.Equal(12, MyEffect.GetObjectNo(Scene.Obj("Pin12").transform, 3));
		Assert.Equal("ClearStage5", MyStringBuild.StringBuild("ClearStage", 5));
		Assert.Equal((3, 1.5f), (MyMath.Abs(-3), MyMath.Abs(-1.5f)));
		// False on a fresh app because Scene.New clears prefs; SetReviewMemory makes it true.
		Assert.False(MyEffect.isReviewed());
		MyEffect.SetReviewMemory();
		Assert.True(MyEffect.isReviewed());
		// isInStage follows the loaded scene's name: "st4" counts as a stage, "Title" does not.
		Engine.LoadScene("st4");
		Assert.True(MyAction.isInStage());
		Engine.LoadScene("Title");
		Assert.False(MyAction.isInStage());
	}

	[Fact]
	public void ToolBarMovesToTheTopEdgeOnAwake()
	{
		Scene.New();
		Scene.Load("Title", () =>
		{
			Scene.Obj("Main Camera").AddComponent<Camera>();
			// ToolBar starts at (5, 3, 2). After load it must keep x and z, and its world y must
			// equal Screen.height.
			Scene.Obj("ToolBar", null, 5, 3, 2).AddComponent<ToolBarManager>();
		});
		Assert.Equal(new Vector3(5, Screen.height, 2), GameObject.Find("ToolBar").transform.position);
	}
}
