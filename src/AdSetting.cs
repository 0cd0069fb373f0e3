/*
 * Holds the ad configuration as a ScriptableObject asset, with one serialized block per ad source,
 * each exposed read-only through a property that returns the asset's own object. Banner and
 * rectangle entries are lists told apart by their name string. Icon entries are keyed by the
 * basetag of the AdSpriteBase they are laid out on.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 広告の設定（アセット）
/// </summary>
public class AdSetting : ScriptableObject
{
    /// <summary>
    /// Field initialisers give each block an empty default, so a freshly created instance starts
    /// with empty blocks rather than null.
    /// </summary>
    [SerializeField]
    private Nend nend = new Nend();
    [SerializeField]
    private Imobile imobile = new Imobile();
    [SerializeField]
    private WebView webView = new WebView();
    [SerializeField]
    private ApppInfo appp = new ApppInfo();

    /// <summary>
    /// These are getters only, but the lists inside stay mutable through the returned object.
    /// </summary>
    public Nend NendParams { get { return nend; } }
    public Imobile ImobileParams { get { return imobile; } }
    public WebView WebViewParams { get { return webView; } }
    public ApppInfo Appp { get { return appp; } }

    /// <summary>nendの設定</summary>
    [System.Serializable]
    public class Nend
    {
        /// <summary>バナー（name がタグ）</summary>
        [System.Serializable]
        public class BannerList
        {
            public string name;
            public NendBannerParam パラメータ = new NendBannerParam();
        }

        /// <summary>アイコン（name が配置先 AdSpriteBase の basetag）</summary>
        [System.Serializable]
        public class IconList
        {
            public string name;
            public NendIconParam パラメータ = new NendIconParam();
        }

        /// <summary>
        /// Banners and rectangles share the BannerList shape, and only the list an entry sits in
        /// tells them apart.
        /// </summary>
        public List<BannerList> BannersList = new List<BannerList>();
        public List<BannerList> RectangleList = new List<BannerList>();
        public List<IconList> IconsList = new List<IconList>();
        public NendInterParam Interstitial = new NendInterParam();
    }

    /// <summary>i-mobileの設定</summary>
    [System.Serializable]
    public class Imobile
    {
        [System.Serializable]
        public class BannerList
        {
            public string name;
        }

        public List<BannerList> BannersList = new List<BannerList>();
        public List<BannerList> RectangleList = new List<BannerList>();
    }

    /// <summary>WebView広告の設定</summary>
    [System.Serializable]
    public class WebView
    {
        [System.Serializable]
        public class BannerList
        {
            public string name;
        }

        public List<BannerList> BannersList = new List<BannerList>();
        public List<BannerList> RectangleList = new List<BannerList>();
    }

    /// <summary>Apppウォールの設定</summary>
    [System.Serializable]
    public class ApppInfo
    {
    }
}
