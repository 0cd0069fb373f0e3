/*
 * Tests SeceneChange, the scene switcher, in scenes built by the local Load helper. Load saves the
 * cleared-stage count as the "ClearStage" prefs int, then builds the scene. In StageSelect it adds
 * the sound object and ten hidden Clear markers; in any other scene it adds the sound object and a
 * transparent full-screen fade. The changer is added last, after any extra objects from build, and
 * one frame runs before it is returned. Its coroutines are then started by name and timed with
 * Engine.Run.
 */
using UnityEngine;

public class SceneChangeTests
{
	/// <summary>A legacy scene: the sound object, the scene changer, clear markers in StageSelect, the fade sprite in a stage.</summary>
	static SeceneChange Load(string scene, int clearStage, Action build = null)
	{
		PlayerPrefs.SetInt("ClearStage", clearStage);
		Scene.Load(scene, () =>
		{
			SoundTests.Sound();
			if (scene == "StageSelect")
				for (int i = 1; i <= 10; i++) Scene.Make<tk2dSprite>("Clear" + i).GetComponent<Renderer>().enabled = false;
			else Scene.Cover<tk2dSprite>("FadeAnime", -6).color = new Color(0, 0, 0, 0);
			build?.Invoke();
			Scene.Obj("Changer").AddComponent<SeceneChange>();
		});
		// One frame lets the changer's start code run before the test inspects the scene.
		Engine.Frame();
		return Object.FindObjectOfType<SeceneChange>();
	}

	[Fact]
	public void StageSelectShowsTheMarkersOfClearedStages()
	{
		Scene.New();
		Load("StageSelect", 3);
		// With 3 stages cleared, markers 1 to 3 are enabled and markers 4 and 5 stay hidden.
		Assert.Equal(new[] { true, true, true, false, false }, Enumerable.Range(1, 5).Select(i => GameObject.Find("Clear" + i).GetComponent<Renderer>().enabled));
	}

	[Fact]
	public void TitleAndSelectSoundTheButtonAndLoadOnce()
	{
		Scene.New();
		var sc = Load("st2", 0);
		sc.StartCoroutine("Title");
		Assert.True(SoundManager.Instance.IsPlaySE("Btn"));
		// A second request on the same changer has no effect: after 0.4 s the loaded scene is
		// Title, not StageSelect.
		sc.StartCoroutine("Select");
		Engine.Run(0.4f);
		Assert.Equal("Title", Application.loadedLevelName);
		// A fresh changer in a freshly built scene accepts Select.
		Load("st2", 0).StartCoroutine("Select");
		Engine.Run(0.4f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
	}

	[Fact]
	public void SelectSceneEntersOnlyTheNextUnclearedStage()
	{
		Scene.New();
		var sc = Load("StageSelect", 5);
		// With 5 cleared, st7 is refused and only st6, the next stage, loads.
		sc.StartCoroutine("Select_Secene", "st7");
		Engine.Run(0.4f);
		Assert.Equal("StageSelect", Application.loadedLevelName);
		sc.StartCoroutine("Select_Secene", "st6");
		Engine.Run(0.4f);
		Assert.Equal("st6", Application.loadedLevelName);
	}

	[Fact]
	public void RetryFadesOutThenReloadsTheStage()
	{
		Scene.New();
		int builds = 0;
		// builds counts how often the scene is built, so a reload shows up as 2.
		var sc = Load("st3", 0, () => builds++);
		var fade = GameObject.Find("FadeAnime").GetComponent<tk2dSprite>();
		sc.StartCoroutine("Retry_Secene");
		// At 1.5 s the fade is about halfway (alpha near 0.5) and the scene has not reloaded yet;
		// by 3.1 s it has.
		Engine.Run(1.5f);
		Assert.InRange(fade.color.a, 0.45f, 0.55f);
		Assert.Equal(1, builds);
		Engine.Run(1.6f);
		Assert.Equal(2, builds);
		Assert.Equal("st3", Application.loadedLevelName);
	}

	[Fact]
	public void NextFadesIntoTheFollowingStageUnlessTenAreCleared()
	{
		Scene.New();
		// With 10 cleared, the fade still reaches full opacity, but the scene stays st3; with 2
		// cleared, st3 leads on to st4.
		Load("st3", 10).StartCoroutine("Next_Secene");
		Engine.Run(3.2f);
		Assert.True(GameObject.Find("FadeAnime").GetComponent<tk2dSprite>().color.a >= 1);
		Assert.Equal("st3", Application.loadedLevelName);
		Load("st3", 2).StartCoroutine("Next_Secene");
		Engine.Run(3.2f);
		Assert.Equal("st4", Application.loadedLevelName);
	}
}
