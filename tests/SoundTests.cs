/*
 * Tests the sound object and the fade helper inside a simulated scene. Sound builds a SoundManager
 * with its clip lists and effect pool, and Start loads it into a fresh Title scene and hands back
 * SoundManager.Instance. Bgm and Se read the private sources back for the assertions. Log routes
 * debug output into a buffer for one action so that warnings can be matched as text.
 */
using UnityEngine;

public class SoundTests
{
	/// <summary>
	/// Builds a BGM or SE entry by writing its private clip and volume fields. Every clip lasts 0.5
	/// s, which is why the effect test waits 0.6 s for all effects to end.
	/// </summary>
	static T Entry<T>(string clip, float volume) where T : new()
	{
		var e = new T();
		Scene.Set(e, "clip", new AudioClip { name = clip, length = 0.5f });
		Scene.Set(e, "volume", volume);
		return e;
	}

	/// <summary>The sound object as a scene holds it: its BGM and SE lists, each led by an entry with no clip, and a pool of three effect sources.</summary>
	internal static SoundManager Sound(string name = "Sound")
	{
		var s = Scene.Obj(name).AddComponent<SoundManager>();
		Scene.Set(s, "bgm_list", new[] { new BGM(), Entry<BGM>("title", 0.4f), Entry<BGM>("stage", 1) });
		Scene.Set(s, "se_list", new[] { new SE(), Entry<SE>("Btn", 0.6f), Entry<SE>("door", 1), Entry<SE>("key", 1), Entry<SE>("bell", 1) });
		// Three sources for four named effects, so the fourth effect meets a full pool.
		s.se_source_num = 3;
		return s;
	}

	static SoundManager Start()
	{
		Scene.New();
		Scene.Load("Title", () => Sound());
		// The returned value is the surviving instance, not the object the builder just made.
		return SoundManager.Instance;
	}
	static AudioSource Bgm(SoundManager s) { return Scene.Get<AudioSource>(s, "bgm_source"); }
	static AudioSource[] Se(SoundManager s) { return Scene.Get<AudioSource[]>(s, "se_source"); }

	static string Log(Action act)
	{
		var log = new StringWriter();
		Debug.Out = log;
		// Output goes back to TextWriter.Null in finally, so a failing action cannot leave later
		// code writing into this buffer.
		try { act(); } finally { Debug.Out = TextWriter.Null; }
		return log.ToString();
	}

	[Fact]
	public void FirstSoundObjectOutlivesSceneLoadsAndAnotherIsDestroyed()
	{
		Start().PlayBGM("title");
		// A second sound object arrives with the next scene. After one frame only the first
		// remains, and its music is still running.
		Scene.Load("StageSelect", () => Sound("Second"));
		Engine.Frame();
		Assert.Equal("Sound", SoundManager.Instance.name);
		Assert.Null(GameObject.Find("Second"));
		Assert.True(Bgm(SoundManager.Instance).isPlaying);
	}

	[Fact]
	public void MusicByNameIsNotRestartedAndAnUnknownNameWarns()
	{
		var s = Start();
		s.PlayBGM("title");
		// Asking again for the clip that is already playing, now with loop false, changes nothing:
		// loop stays true.
		s.PlayBGM("title", false);
		Assert.True(Bgm(s).loop);
		s.PlayBGM("stage", false);
		Assert.Equal("stage", Bgm(s).clip.name);
		Assert.False(Bgm(s).loop);
		// An unknown name only warns and leaves the current clip playing.
		Assert.Contains("BGMName \"none\" Not Found", Log(() => s.PlayBGM("none")));
		Assert.Equal("stage", Bgm(s).clip.name);
	}

	[Fact]
	public void EffectsTakeTheFirstIdleSourceOrTheOneHoldingThem()
	{
		var s = Start();
		var se = Se(s);
		s.PlayBGM("title");
		s.PlaySE("Btn");
		s.PlaySE("door");
		s.PlaySE("key");
		// Each effect takes the first idle source in order: Btn goes to 0, door to 1 and key to 2.
		Assert.Equal(new[] { "Btn", "door", "key" }, se.Select(a => a.clip.name));
		// With all three sources busy, bell gets this warning too and plays nowhere.
		Assert.Contains("SEName \"bell\" Not Found", Log(() => s.PlaySE("bell")));
		Assert.False(s.IsPlaySE("bell"));
		s.StopSE("Btn");
		s.StopSE("door");
		Assert.False(s.IsPlaySE("Btn"));
		// Both sources 0 and 1 are stopped, yet door goes back to source 1, which already holds
		// its clip, and source 0 keeps Btn.
		s.PlaySE("door");
		Assert.True(se[1].isPlaying);
		Assert.Equal("Btn", se[0].clip.name);
		// 0.6 s outlasts every 0.5 s clip, so all sources are idle and bell takes the first one.
		Engine.Run(0.6f);
		Assert.False(s.IsPlaySE("key"));
		s.PlaySE("bell");
		Assert.Equal("bell", se[0].clip.name);
		Assert.True(s.IsPlaySE("bell"));
		Assert.True(Bgm(s).isPlaying);
		s.StopAllSE();
		Assert.False(s.IsPlaySE("bell"));
	}

	[Fact]
	public void MuteIsAppliedByUpdate()
	{
		var s = Start();
		s.PlayBGM("title");
		s.PlaySE("Btn");
		Engine.Frame();
		// Volumes come from the entries: 0.4 for title and 0.6 for Btn.
		Assert.Equal(0.4f, Bgm(s).volume);
		Assert.Equal(0.6f, Se(s)[0].volume);
		// The mute flags change nothing until the next frame's update writes 0. Clearing bgm_mute
		// brings back 0.4 while the muted effect stays at 0.
		s.bgm_mute = s.se_mute = true;
		Engine.Frame();
		Assert.Equal(0f, Bgm(s).volume);
		Assert.Equal(0f, Se(s)[0].volume);
		s.bgm_mute = false;
		Engine.Frame();
		Assert.Equal(0.4f, Bgm(s).volume);
		Assert.Equal(0f, Se(s)[0].volume);
	}

	[Fact]
	public void SoundFadeMovesTheCategoryVolumeToItsTargetAndCallsBack()
	{
		Scene.New();
		var host = Scene.Obj("Audio").AddComponent<AudioController>();
		AudioController.SetCategoryVolume("BGM", 1);
		int done = 0;
		// The category fades from 1 to 0.2 over 1 s. A straight path at 0.5 s gives 1 − 0.8 × 0.5
		// = 0.6, hence the 0.55–0.65 window, and the callback has not run yet.
		host.StartCoroutine(MyEffect.SoundFade("BGM", 1f, 0.2f, () => done++));
		Engine.Run(0.5f);
		Assert.InRange(AudioController.GetCategoryVolume("BGM"), 0.55f, 0.65f);
		Assert.Equal(0, done);
		// After 1.1 s in all, the volume rests exactly on 0.2 and the callback has run once.
		Engine.Run(0.6f);
		Assert.Equal(0.2f, AudioController.GetCategoryVolume("BGM"));
		Assert.Equal(1, done);
	}
}
