using System.Text;

/// <summary>
/// どこからでも使う小物
/// </summary>
public static class PublicMethod
{
	/// <summary>
	/// 引数をつなげた文字列。("ClearStage", 5) → "ClearStage5"
	/// </summary>
	public static string StringBuild (params object[] param)
	{
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < param.Length; i++) {
			sb.Append (param [i]);
		}
		return sb.ToString ();
	}

	/// <summary>
	/// URL用にエスケープする（メールの件名など）
	/// </summary>
	public static string MyEscapeURL (string s)
	{
		return System.Uri.EscapeDataString (s);
	}
}
