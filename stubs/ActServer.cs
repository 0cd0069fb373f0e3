// Stand-in for the maker's server log (ActTransmission) and its app promotion panel (ActPackage):
// plain records, no network.
using System.Collections;
using UnityEngine;

namespace ActTransmission
{
	public class PostData
	{
		public readonly string key;
		public readonly int value;
		public PostData(string key, int value) { this.key = key; this.value = value; }
	}

	public static class DataTransmission
	{
		/// <summary>Every log posted: one entry per call, with its data (none for the plain start log).</summary>
		public static readonly List<PostData[]> Posts = new List<PostData[]>();
		public static void SetHash() { }
		public static IEnumerator LogToServer(bool flag = true, params PostData[] data)
		{
			Posts.Add(data);
			yield break;
		}
	}
}

public class ActPackage : MonoBehaviour
{
	/// <summary>Whether the panel has something to show; the host sets it.</summary>
	public bool enableDisplay;
	public bool IsShown { get; private set; }
	public bool EnableDisplay() { return enableDisplay; }
	public void Display() { IsShown = true; }
	public void Close() { IsShown = false; }
}
