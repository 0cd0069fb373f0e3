/*
 * Plays background music and pooled sound effects that persist across scenes and are looked up by
 * clip name in inspector lists, and it reapplies each clip's listed volume or the mute flags every
 * frame.
 */
using UnityEngine;

[System.Serializable]
public class BGM
{
	[SerializeField] private AudioClip clip;
	[MyRange(0 , 1)]
	public float volume = 1;

	public AudioClip Clip {
		// The Unity object bool test also reports a destroyed or missing clip as null.
		get { return clip ? clip : null; }
	}
}

[System.Serializable]
public class SE
{
	[SerializeField] private AudioClip clip;
	[MyRange(0 , 1)]
	public float volume = 1;

	public AudioClip Clip {
		get { return clip ? clip : null; }
	}
}

public class SoundManager : Singleton<SoundManager>
{
	public bool bgm_mute;
	public bool se_mute;
	
	[SerializeField] private BGM[] bgm_list = null;
	[SerializeField] private SE[] se_list = null;

	private AudioSource bgm_source;
	private AudioSource[] se_source;
	/// <summary>
	/// Read only in Awake, so changing it afterward does not resize the effect pool.
	/// </summary>
	public int se_source_num = 5;

	void Awake()
	{
		if (this != Instance) {
			Destroy(gameObject);
			return;
		}

		// The first instance survives scene loads and adds one looping music source plus
		// se_source_num effect sources.
		DontDestroyOnLoad (gameObject);
		bgm_source = gameObject.AddComponent<AudioSource>();
		bgm_source.loop = true;
		se_source = new AudioSource[se_source_num];
		for(int i=0;i<se_source.Length;++i) {
			se_source[i] = gameObject.AddComponent<AudioSource>();
		}
	}

	void Update()
	{
		// Volumes are recomputed every frame, so unmuting restores the listed volume on the next
		// Update; effect sources whose clip is not listed keep their last volume.
		if (bgm_mute)
		{
			bgm_source.volume = 0.0f;
		}
		else {
			foreach(BGM bgm in bgm_list)
			{
				if(bgm_source.clip == bgm.Clip) { 
					bgm_source.volume = bgm.volume;
					break;
				}
			}
		}
		if (se_mute)
		{
			foreach (AudioSource source in se_source)
				source.volume = 0.0f;
		}
		else
		{
			foreach(SE se in se_list)
			{
				foreach (AudioSource source in se_source)
				{
					if (source.clip == se.Clip)
						source.volume = se.volume;
				}
			}
		}
	}

	public void PlayBGM(string arg_name, bool arg_loop = true)
	{
		// 音楽の重複再生防止
		if (bgm_source.clip != null && bgm_source.clip.name == arg_name && bgm_source.isPlaying)
			return;
		foreach(BGM bgm in bgm_list){
			if(bgm.Clip != null && bgm.Clip.name == arg_name) {
				bgm_source.Stop();
				bgm_source.loop = arg_loop;
				bgm_source.clip = bgm.Clip;
				bgm_source.Play();
				return;
			}
		}
		Debug.LogWarning("BGMName \"" + arg_name + "\" Not Found");
	}
	public void PauseBGM() {
		bgm_source.Pause ();}
	public void StopBGM() {
		bgm_source.Stop ();}
	
	/// <summary>
	/// A source already holding the clip is restarted even while it is playing; otherwise the first
	/// idle source loads the clip, and the warning is reached when the name is absent or no source
	/// is idle.
	/// </summary>
	public void PlaySE(string arg_name) {
		foreach (AudioSource source in se_source)
		{
			if (source.clip != null && source.clip.name == arg_name)
			{
				source.Play();
				return;
			}
		}
		foreach (AudioSource source in se_source) {
			if (!source.isPlaying) {
				foreach(SE se in se_list){
					if (se.Clip != null && se.Clip.name == arg_name)
					{
						source.clip = se.Clip;
						source.Play();
						return;
					}
				}
			}
		}
		Debug.LogWarning("SEName \"" + arg_name + "\" Not Found");
	}

	public bool IsPlaySE(string arg_name)
	{
		// Only the first source holding the clip is checked.
		foreach (AudioSource source in se_source) {
			if (source.clip != null && source.clip.name == arg_name) {
				return source.isPlaying;
			}
		}
		return false;
	}

	public void StopSE(string arg_name) {
		foreach (AudioSource source in se_source) {
			if (source.clip != null && source.clip.name == arg_name) {
				source.Stop();
			}
		}
	}

	public void StopAllSE()
	{
		foreach (AudioSource source in se_source)
		{
			source.Stop();
		}
	}
}
