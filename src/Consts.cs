/// <summary>
/// 定数
/// </summary>
public static class Consts
{
	/// <summary>
	/// コレクションの番号（GameTextData.Collectionと同じ並び）
	/// </summary>
	public enum CollectionIndex
	{
		Picture = 0,
		Book,
		Pen,
		MonsterBook,
		Key,
	}
}
