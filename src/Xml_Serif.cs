namespace Xml_Serif
{
	/// <summary>
	/// 台詞はGameData(SerifData)から読むので、この名前空間には中身が無い。using Xml_Serif を残すためだけにある
	/// </summary>
	internal static class SerifXml
	{
	}
}
