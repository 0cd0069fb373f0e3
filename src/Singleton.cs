using UnityEngine;

/// <summary>
/// シーンに置かれたTを一つだけ使う。Instanceは初めて読まれた時にシーンから探し（派生クラスも該当）、
/// 破棄されていれば探し直す。無ければnullを返し、自分では作らない。
/// 後から現れた重複は各クラスのAwakeで this != Instance を見て自分を破棄する。
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get {
			// Unityのnull比較なので、破棄されたインスタンスもnull扱いになり探し直す
			if (instance == null) {
				instance = Object.FindObjectOfType<T> ();
			}
			return instance;
		}
	}
}
