using System.Collections.Generic;

/// <summary>
/// 台詞一式（共通の台詞と、ステージごとの台詞）
/// </summary>
[System.Serializable]
public class SerifText
{
	// 一言台詞（番号で読む）
	public List<GameTextData.ShortText> ShortTextData;
	// 会話（会話番号、行番号で読む）
	public List<GameTextData.ConversationData> Conversation;
}

namespace GameTextData
{
	/// <summary>
	/// GameDataに保存する台詞データ
	/// </summary>
	[System.Serializable]
	public class SerifData
	{
		// 全ステージ共通の台詞
		public SerifText CommomSerif;
		// ステージの台詞。ステージ1が0番
		public List<SerifText> StageSerif;
	}

	/// <summary>
	/// 台詞一行：文と、喋るキャラとその表情
	/// </summary>
	[System.Serializable]
	public class ShortText
	{
		public string Serif;
		public CharaName Chara;
		public CharaFaceType Face;
	}

	/// <summary>
	/// 会話：台詞の並び
	/// </summary>
	[System.Serializable]
	public class ConversationData
	{
		public List<ShortText> SeirfData;
	}

	/// <summary>
	/// 喋るキャラ。名前がそのまま立ち絵"chara_"とネームプレート"chara_frame_"の画像名になる
	/// </summary>
	public enum CharaName
	{
		none = 0,		// 誰も表示しない
		O_gami,			// 主人公（右）
		Maria,			// マリア（右）
		Ilness,			// イルネス（左）
		Solcie,			// ソルシエ（左）
		Volg,			// ヴォルグ（左）
		Folmeed,		// フォルミード（左）
	}

	/// <summary>
	/// 表情。"face_irunesu_" / "face_maria_" に続く画像名
	/// </summary>
	public enum CharaFaceType
	{
		normal = 0,
		smile,
	}

	/// <summary>
	/// ネームプレートの左右
	/// </summary>
	public enum WhichNamePlate
	{
		左 = 0,
		右,
	}

	/// <summary>
	/// 効果音を鳴らすか
	/// </summary>
	public enum SoundSwitch
	{
		ON = 0,
		OFF,
	}

	/// <summary>
	/// コレクション。PlayerPrefs "Collection" + 番号 で保存
	/// </summary>
	public enum Collection
	{
		Pictur = 0,
		Book,
		Pen,
		MonsterBook,
		Key,
	}

	/// <summary>
	/// 喋りの種類（一言台詞か会話か）
	/// </summary>
	public enum SerifMode
	{
		Short = 0,
		Conversation,
	}
}
