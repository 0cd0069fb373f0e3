/// <summary>
/// BtnManager.btn の番号（btn[4]はアイテムUpの戻るボタン）
/// </summary>
public enum btnIndex
{
	Left = 0,
	Right = 1,
	Close = 2,
	Return = 3,
}
