/*
 * ScriptableObject asset holding one serif data set, exposed read-only.
 */
using UnityEngine;

public class GameData : ScriptableObject 
{
	[SerializeField]
	GameTextData.SerifData 文庫;
	public GameTextData.SerifData SerifData
	{
		get{ return 文庫; }
	}
}
