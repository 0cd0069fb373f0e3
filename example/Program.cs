// The start: does Unity's part for the first scenes. It builds the Title scene with the objects
// TitleManager references, runs frames and presses Start, then builds the Opening and taps its
// advance button until stage 1 is asked for, printing what the game did.
using System.Reflection;
using UnityEngine;

static class Program
{
	static T Make<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.AddComponent<Collider2D>();
		return go.AddComponent<T>();
	}

	static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	static void Main()
	{
		TitleManager title = null;
		Opening opening = null;
		Engine.Scenes["Title"] = () =>
		{
			title = new GameObject("TitleManager").AddComponent<TitleManager>();
			Set(title, "actPackage", new GameObject("ActPackage").AddComponent<ActPackage>());
			Set(title, "fadesprite", Make<UISprite>("Fade"));
			Set(title, "moreAppBtn", Make<UI2DSprite>("MoreAppBtn"));
			Set(title, "collectionBtn", Make<UI2DSprite>("CollectionBtn"));
		};
		Engine.Scenes["OP"] = () =>
		{
			opening = new GameObject("Opening").AddComponent<Opening>();
			Set(opening, "fadeSprite", Make<UISprite>("Fade"));
			Set(opening, "adbanceBtn", Make<UISprite>("AdbanceBtn"));
			Set(opening, "opText", Make<UISprite>("OpText"));
			Set(opening, "bgImage", new GameObject("Bg").AddComponent<tk2dSprite>());
		};

		Engine.LoadScene("Title");
		Engine.Run(1f);
		Console.WriteLine("Title: music \"" + AudioController.Music + "\", server log posts: " + ActTransmission.DataTransmission.Posts.Count);
		Console.WriteLine("Title: collection button usable: " + GameObject.Find("CollectionBtn").GetComponent<Collider2D>().enabled);
		title.OnPressStartBtn();
		Engine.Run(3f);
		Console.WriteLine("Start pressed: scene asked for \"" + Application.loadedLevelName + "\"");

		Engine.Run(1.5f);
		Console.WriteLine("Opening: music \"" + AudioController.Music + "\"");
		for (int tap = 1; tap <= 5; tap++)
		{
			opening.AdbanceOpeningText();
			Console.WriteLine("Opening tap " + tap + ": text " + GameObject.Find("OpText")?.GetComponent<UISprite>().spriteName);
			Engine.Run(2f);
		}
		Console.WriteLine("Opening done: scene asked for \"" + Application.loadedLevelName + "\"");
	}
}
