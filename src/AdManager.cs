/*
 * Picks ad networks from PlayerPrefs strings, creates their placements as child GameObjects and
 * routes show and hide requests to them on Android. On Awake, Init reads the ad switch and display
 * density, finds the tk2d camera under this object, turns the stored mode strings into banner,
 * rectangle, interstitial and wall types, and then builds only the placements for those types.
 * Banners, rectangles and icons are kept in dictionaries keyed by their configured name, and the
 * Show/Hide methods match that name, with an empty tag meaning every entry. Nend rectangles and
 * icons take their margins from AdSpriteBase children whose basetag matches the config name,
 * converted through AdCamera and DpiRatio, so the camera and ratios must be ready before those
 * inits run. Display metrics are queried through Android's DisplayMetrics on first run and cached
 * in PlayerPrefs for later launches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using NendUnityPlugin.AD;
using NendUnityPlugin.Common;
using NendUnityPlugin.Platform;

/// <summary>
/// 広告管理
/// </summary>
public class AdManager : Singleton<AdManager>
{
    /// <summary>
    /// Assigned in the Inspector and read through AdSettings; AdSettingLoad takes its Nend,
    /// Imobile, WebView and Appp sections into the fields below during Init, and the init methods
    /// read those fields, not setting.
    /// </summary>
    [SerializeField]
    private AdSetting setting;
    private AdSetting.Nend nenddata;
    private AdSetting.Imobile imobiledata;
	private AdSetting.WebView webviewdata;
    /// <summary>
    /// Becomes true only at the end of NendInterstitialInit; NendInterstitialShow refuses to show
    /// until then, which covers runs where the Nend interstitial flag was absent or ads are off.
    /// </summary>
    private bool isinnterinit;
	private AdSetting.ApppInfo apppdata;
    /// <summary>
    /// Holds the api key and spot id chosen in NendInterstitialInit; the same spot id is passed to
    /// Show later, so loading and showing use one pair.
    /// </summary>
    private InterID interid;
    /// <summary>
    /// Created only by their Imobile init methods; the matching Show methods call them with no null
    /// check, so they rely on AdInit having run that init for the current types.
    /// </summary>
    private ImobileAdFullScreen inter;
    private ImobileAdFullScreen textpop;
    private ImobileAdFullScreen wall;
    /// <summary>
    /// Each dictionary maps a placement's configured name to its component. Only the first object
    /// for a name is added; a later config with a duplicate name still gets a GameObject and
    /// parameters, but Show and Hide never reach it.
    /// </summary>
    private Dictionary<string, NendAdBanner> nendbanner_list = new Dictionary<string, NendAdBanner>();
    private Dictionary<string, NendAdBanner> nendrectangle_list = new Dictionary<string, NendAdBanner>();
    private Dictionary<string, NendAdIcon> nendicon_list = new Dictionary<string, NendAdIcon>();
    private Dictionary<string, ImobileAdBanner> imobilebanner_list = new Dictionary<string, ImobileAdBanner>();
    private Dictionary<string, ImobileAdBanner> imobilerectangle_list = new Dictionary<string, ImobileAdBanner>();
    private Dictionary<string, AdWebViewBanner> webviewbanner_list = new Dictionary<string, AdWebViewBanner>();
    private Dictionary<string, AdWebViewBanner> webviewrectangle_list = new Dictionary<string, AdWebViewBanner>();
   
    /// <summary>
    /// 広告の設定取得
    /// </summary>
    public AdSetting AdSettings
    {
        get
        {
            return setting;
        }
    }
	/// <summary>
	/// 広告用カメラ
	/// </summary>
    public Camera AdCamera { get; private set; }
    /// <summary>
    /// 2D用カメラ
    /// </summary>
    public tk2dCamera Camera2D { get; private set; }
    /// <summary>
    /// 広告表示するかどうか
    /// </summary>
    public static bool IsAd { get; private set; }
    /// <summary> 広告ディスプレイサイズ </summary>
	public static int Dpi { get; private set; }
    /// <summary> 広告ディスプレイ比率 </summary>
	public static float DpiRatio { get; private set; }
    /// <summary> Web広告ディスプレイ比率 </summary>
    public static float WebDpiRatio { get; private set; }
    /// <summary> タブレットかどうか </summary>
	public static bool IsTablet { get; private set; }
	/// <summary>
	/// BannerType, RectangleType, WallType and InterstitialType are filled by the TypeCheck methods
	/// in AdSettingLoad, and BannerShow, RectangleShow, InterstitialShow, MoreAppShow and the Hide
	/// methods branch on them, so placements of a network are reached only while its type is
	/// selected.
	/// </summary>
	public AdType.AdBannerType BannerType { get; private set; }
	public AdType.AdRectangleType RectangleType { get; private set; }
    public AdType.AdWallType WallType { get; private set; }
    public AdType.AdInterstitialType InterstitialType { get; private set; }
	public AdType.AdMovieType MovieType { get; private set; }

	/// <summary>
	/// The mode strings and display data are read only during Init, so PlayerPrefs changes made
	/// later are not seen by this instance.
	/// </summary>
	void Awake ()
	{
		Init ();
	}

    /// <summary>
    ///広告の設定読み込み
    /// </summary>
	private void AdSettingLoad ()
	{
        //バナー種類
		string bannerString = PlayerPrefs.GetString ("bannermode", "nend");
		BannerTypeCheck (bannerString);
        //レクタングル種類
		string rectangleString = PlayerPrefs.GetString ("rectanglemode", "nend");
		RectangleTypeCheck (rectangleString);
        //インタースティシャル種類
		string[] interstitialString = PlayerPrefs.GetString ("interstitialmode", "nend").Split(',');
		InterstitialTypeCheck (interstitialString);
        //ウォール種類
		string wallString = PlayerPrefs.GetString ("wallmode");
		WallTypeCheck (wallString);
		// These section fields must be filled before NendBannerInit or AdInit run, which is why
		// Init calls AdSettingLoad before either.
		nenddata = AdSettings.NendParams;
        imobiledata = AdSettings.ImobileParams;
		webviewdata = AdSettings.WebViewParams;
        apppdata = AdSettings.Appp;
	}

    /// <summary>
    /// 環境設定読み込み
    /// </summary>
    private void LoadPrefs()
    {
        string adenable = PlayerPrefs.GetString("adenable", "adon");
        // Only the exact value "adon" enables ads; a missing key counts as "adon", while any other
        // stored string, including a different case, turns IsAd off.
        IsAd = adenable == "adon";
		Debug.Log (PlayerPrefs.GetString ("adenable", "adon"));
        //ディスプレイ情報取得
		GetDispInfo ();
        // On the first successful run GetDispInfo has just saved this key; if it is still absent,
        // Dpi keeps its previous value (0 by default) instead of reading a fallback.
        if(PlayerPrefs.HasKey("Dpi"))
        {
            AdManager.Dpi = PlayerPrefs.GetInt("Dpi", 0);
        }
        // DpiRatio scales screen pixels into the nend margin units and WebDpiRatio is handed to
        // the webview banners; both fall back to 0.5 if GetDispInfo never saved them.
        AdManager.DpiRatio = PlayerPrefs.GetFloat("DpiRatio", 0.5f);
        AdManager.WebDpiRatio = PlayerPrefs.GetFloat("WebDpiRatio", 0.5f);
    }

    /// <summary>
    /// 広告初期化
    /// </summary>
    private void AdInit()
    {
        //バナー
        if (BannerType == AdType.AdBannerType.Nend)
        {
            // Banner and rectangle types each select exactly one network through else-if chains,
            // so only one network's placements are built per format.
            NendBannerInit();
        }
        else if (BannerType == AdType.AdBannerType.WebView)
        {
            WebViewBannerInit();

        }
        else if (BannerType == AdType.AdBannerType.Imobile)
        {
            ImobileBannerInit();
        }
        //レクタングル
        if (RectangleType == AdType.AdRectangleType.Nend)
        {
            NendRectangleInit();
        }
        else if (RectangleType == AdType.AdRectangleType.WebView)
        {
            WebViewRectangleInit();

        }
        else if (RectangleType == AdType.AdRectangleType.Imobile)
        {
            ImobileRectangleInit();
        }
        //インタースティシャル
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
        {
            // Interstitial types are flags checked independently, so several interstitial networks
            // can be initialised in one run.
            NendInterstitialInit();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.GoodAd))
        {
            GoodAdPlugin.Init();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile))
        {
            ImobileInterstitialInit();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileTextPopupInit();
        }
        //アイコン広告
        NendIconInit();
        //ウォール
        if (WallType == AdType.AdWallType.App)
        {
			// App covers "app", "appp" and every unrecognised wallmode string.
			ApppInit();
        }else if(WallType == AdType.AdWallType.Imobile)
        {
            ImobileWallInit();
        }

    }

    /// <summary>
    /// バナー種類判定
    /// </summary>
    /// <param name="bannermode"></param>
	private void BannerTypeCheck(string bannermode)
	{
		// The match is case-sensitive: "webview" selects WebView, while "WebView" or an empty
		// string fall to the default and give Nend, the same as "nend".
		switch (bannermode) 
		{
			case "nend":
            BannerType = AdType.AdBannerType.Nend;
			break;

			case "webview":
            BannerType = AdType.AdBannerType.WebView;
			break;

			case "imobile":
            BannerType = AdType.AdBannerType.Imobile;
			break;

			default:
            BannerType = AdType.AdBannerType.Nend;
			break;
		}
	}

    /// <summary>
    /// レクタングル種類判定
    /// </summary>
    /// <param name="rectanglemode"></param>
	private void RectangleTypeCheck(string rectanglemode)
	{
		// Same mapping as BannerTypeCheck, applied to "rectanglemode"; unknown strings also give
		// Nend.
		switch (rectanglemode) 
		{
			case "nend":
            RectangleType = AdType.AdRectangleType.Nend;
			break;

			case "webview":
            RectangleType = AdType.AdRectangleType.WebView;
			break;

			case "imobile":
            RectangleType = AdType.AdRectangleType.Imobile;
			break;

			default:
            RectangleType = AdType.AdRectangleType.Nend;
			break;
		}
	}

    /// <summary>
    /// インタースティシャル種類判定
    /// </summary>
    /// <param name="interstitialmode"></param>
    private void InterstitialTypeCheck(string[] interstitialmode)
    {
        // Reset first so the result holds only flags named in the current list. Example:
        // ["imobile", "imobiletext"] ends with both Imobile and ImobileText set; a repeated token
        // adds nothing further.
        InterstitialType = AdType.AdInterstitialType.None;
        for (int i = 0; i < interstitialmode.Length; i++)
        {
            if (interstitialmode[i] == "nend")
            {
                InterstitialType |= AdType.AdInterstitialType.Nend;
            }
            if (interstitialmode[i] == "goodad")
            {
                InterstitialType |= AdType.AdInterstitialType.GoodAd;
            }
            if (interstitialmode[i] == "imobile")
            {
                InterstitialType |= AdType.AdInterstitialType.Imobile;
            }
            if (interstitialmode[i] == "imobiletext")
            {
                InterstitialType |= AdType.AdInterstitialType.ImobileText;
            }
        }
    }

    /// <summary>
    /// ウォール種類判定
    /// </summary>
    /// <param name="wallmode"></param>
    private void WallTypeCheck(string wallmode)
    {
        // Only "imobile" selects the i-mobile wall; "app", "appp", an empty string and anything
        // else become App.
        switch (wallmode)
        {
            case "app":
                WallType = AdType.AdWallType.App;
                break;

            case "appp":
                WallType = AdType.AdWallType.App;
                break;

            case "imobile":
                WallType = AdType.AdWallType.Imobile;
                break;

            default:
                WallType = AdType.AdWallType.App;
                break;
        }
    }

    /// <summary>
    /// バナー広告表示
    /// </summary>
    public void BannerShow(string tag = "")
    {
        //nend
		if (BannerType == AdType.AdBannerType.Nend) 
		{
			// Only the network chosen by BannerType is asked; the tag is forwarded unchanged, and
			// an empty tag shows every banner of that network.
			NendBannerShow (tag);
		} 
        //web
		else if (BannerType == AdType.AdBannerType.WebView) 
		{
			WebViewBannerShow (tag);
		}
        //imobile
		else if (BannerType == AdType.AdBannerType.Imobile) 
		{
			ImobileBannerShow (tag);
		}
    }
    /// <summary>
    /// バナー広告非表示
    /// </summary>
    public void BannerHide(string tag = "")
    {
        //nend
        if (BannerType == AdType.AdBannerType.Nend)
        {
            // Mirrors BannerShow, so a show and a hide with the same tag reach the same banners as
            // long as BannerType is unchanged.
            NendBannerHide(tag);
        }
        //web
        else if (BannerType == AdType.AdBannerType.WebView)
        {
            WebViewBannerHide(tag);
        }
        //imobile
        else if (BannerType == AdType.AdBannerType.Imobile)
        {
            ImobileBannerHide(tag);
        }
    }

    /// <summary>
    /// レクタングル広告表示
    /// </summary>
    public void RectangleShow(string tag = "")
    {
        //nend
		if (RectangleType == AdType.AdRectangleType.Nend) 
		{
			// Routes by RectangleType the same way BannerShow routes by BannerType.
			NendRectangleShow(tag);
		}
        //web
		else if (RectangleType == AdType.AdRectangleType.WebView) 
		{
			WebViewRectangleShow(tag);
		}
        //imobile
		else if (RectangleType == AdType.AdRectangleType.Imobile) 
		{
			ImobileRectangleShow(tag);
		}
    }
    /// <summary>
    /// レクタングル広告非表示
    /// </summary>
    public void RectangleHide(string tag = "")
    {
        //nend
		if (RectangleType == AdType.AdRectangleType.Nend) 
		{
			NendRectangleHide(tag);
		}
        //web
		else if (RectangleType == AdType.AdRectangleType.WebView) 
		{
			WebViewRectangleHide(tag);
		}
        //imobile
		else if (RectangleType == AdType.AdRectangleType.Imobile) 
		{
			ImobileRectangleHide(tag);
		}
    }
    /// <summary>
    /// インタースティシャル広告表示
    /// </summary>
    public void InterstitialShow()
    {
        // Nend and GoodAd are checked independently, so both can show on one call when both flags
        // are set.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
        {
            NendInterstitialShow();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.GoodAd))
        {
            GoodAdPlugin.GoodAdShow();
        }
        // The two i-mobile formats show only when exactly one of their flags is set; with both
        // Imobile and ImobileText selected, neither i-mobile call is made.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile)
            && !InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileInterstitialShow();
        }
        if (!InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile)
            && InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileTextPopupShow();
        }
    }

    /// <summary>
    /// 他アプリ広告表示
    /// </summary>
	public void MoreAppShow(){
		Debug.Log ("AdManager->MoreAppShow");
		// WallTypeCheck yields only App or Imobile, so one of these two branches runs.
		if (WallType == AdType.AdWallType.App) 
		{
			ApppWallShow();
		}
        else if (WallType == AdType.AdWallType.Imobile)
        {
            ImobileWallShow();
        }
	}

	/// <summary>
	/// ビデオ広告表示
	/// </summary>
	public void MovieShow(Action endaction){
		// Dispatches only when MovieType equals Imobile; endaction is passed through unchanged.
		if (MovieType == AdType.AdMovieType.Imobile) 
		{
			ImobileMovieShow (endaction);
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
    private void Init()
    {
        // LoadPrefs runs first so DpiRatio and WebDpiRatio are set before any layout;
        // GetComponentInChildren also checks this object itself, and AdCamera is the Camera on the
        // same GameObject as the tk2dCamera, used by the nend and webview inits to convert
        // positions.
        LoadPrefs();
        Camera2D = transform.GetComponentInChildren<tk2dCamera>();
        AdCamera = Camera2D.GetComponent<Camera>();
        AdSettingLoad();
        // With ads off only nend banners are built; the other dictionaries stay empty and the
        // full-screen objects stay null, so BannerShow finds entries only when BannerType is Nend.
        if (!IsAd)
        {
            //Nendバナーをアプリロゴ代わりに
            NendBannerInit();
            return;
        }
        AdInit();
    }

    #region nendバナー広告

    #region 初期化
    /// <summary>
    /// nendバナー初期化
    /// </summary>
    private void NendBannerInit()
    {
        //設定がなければ何もしない
        if (nenddata.BannersList.Count > 0)
        {
            // One GameObject per configured banner, named NendAdBanner00, NendAdBanner01 and so on
            // from the index, parented to this object at the world origin.
            for (int i = 0; i < nenddata.BannersList.Count; i++)
            {
                GameObject gameobj = new GameObject();
                gameobj.name = PublicMethod.StringBuild("NendAdBanner", i.ToString("d2"));
                gameobj.transform.parent = transform;
                gameobj.transform.position = Vector3.zero;
                NendAdBanner nend = gameobj.AddComponent<NendAdBanner>();
				// The dictionary key is the config's name, not the GameObject name, so Show and
				// Hide tags must match the name in the settings.
				nend.SetParams(nenddata.BannersList[i].パラメータ);
                if (!nendbanner_list.ContainsKey(nenddata.BannersList[i].name))
                {
                    nendbanner_list.Add(nenddata.BannersList[i].name, nend);
                }
            }
        }
    }

    #endregion

    #endregion

    #region レクタングル広告

    #region 初期化

    /// <summary>
    /// nendレクタングル初期化
    /// </summary>
    private void NendRectangleInit()
    {
        //設定がなければ何もしない
        if (nenddata.RectangleList.Count > 0)
        {
            // Two passes: this loop rewrites margins of layout-tagged rectangles from sprite
            // bounds, then NendRectangleCreate builds a banner for every entry, so the margins are
            // written before any banner receives its parameters.
            Transform parent = transform;
            for (int i = 0; i < nenddata.RectangleList.Count; i++)
            {
                AdSetting.Nend.BannerList data = nenddata.RectangleList[i];
                //レイアウトタグ
                if(MyExtention.GetBitGravity(data.パラメータ.gravity) >= 64){
                    // Children are visited in name order; when several share this entry's basetag,
                    // each writes the same margins and the last one by name wins.
                    foreach (Transform obj in parent.Cast<Transform>().OrderBy(t => t.name))
                    {
                        //AdSpriteBase
                        AdSpriteBase ad_base = obj.GetComponent<AdSpriteBase>();
                        if (ad_base != null)
                        {
                            // Pointinit is called with AdCamera on every AdSpriteBase child before
                            // its BaseObjList is read, even for children whose tag does not match.
                            ad_base.Pointinit(AdCamera);
                            List<AdSpriteBase.BaseObj> renders = ad_base.BaseObjList;
                            // Layout applies only to a sprite tagged with this entry's name, with
                            // adjustSize on and the 300x250 size; the l < 1 bound means only the
                            // first render object supplies the bounds.
                            if (ad_base.basetag == data.name && data.パラメータ.adjustSize != false && data.パラメータ.size == NendBannerParam.BannerSize.SIZE_300x250)
                            {
                                for (int l = 0; l < renders.Count && l < 1; l++)
                                {
                                    Bounds rendermesh_bounds = renders[l].RenderBox;
                                    // Margins are screen-pixel distances, each truncated to int
                                    // and then scaled by DpiRatio. Example on a 1080x1920 screen
                                    // with DpiRatio 0.5 and bounds at screen x 90..990, y
                                    // 1250..1500: left 45, top (1920-1500)*0.5 = 210, right
                                    // (1080-990)*0.5 = 45, bottom 625.
                                    float x = (int)AdCamera.WorldToScreenPoint(Vector3.right * rendermesh_bounds.min.x).x * DpiRatio;
                                    float y = (Screen.height - (int)AdCamera.WorldToScreenPoint(Vector3.up * rendermesh_bounds.max.y).y) * DpiRatio;
                                    float z = (Screen.width - (int)AdCamera.WorldToScreenPoint(Vector3.right * rendermesh_bounds.max.x).x) * DpiRatio;
                                    float w = (int)AdCamera.WorldToScreenPoint(Vector3.up * rendermesh_bounds.min.y).y * DpiRatio;
                                    data.パラメータ.margin.left = x;
                                    data.パラメータ.margin.top = y;
                                    data.パラメータ.margin.right = z;
                                    data.パラメータ.margin.bottom = w;
                                }
                            }
                        }
                    }
                }
            }
            // Runs once after the whole layout loop, also when no entry is layout-tagged.
            NendRectangleCreate ();
        }
    }

	/// <summary>
	/// Reads each entry from nenddata.RectangleList again after the layout pass and names the
	/// objects NendAdRectangle00 onward.
	/// </summary>
	private void NendRectangleCreate(){
		for (int i = 0; i < nenddata.RectangleList.Count; i++) 
		{
			AdSetting.Nend.BannerList data = nenddata.RectangleList[i];
			GameObject gameobj = new GameObject();
			gameobj.name = PublicMethod.StringBuild("NendAdRectangle", i.ToString("d2"));
			gameobj.transform.parent = transform;
			gameobj.transform.position = Vector3.zero;
			NendAdBanner nend = gameobj.AddComponent<NendAdBanner>();
			nend.SetParams(data.パラメータ);
			if (!nendrectangle_list.ContainsKey(data.name))
			{
				nendrectangle_list.Add(data.name, nend);
			}
		}
	}

    #endregion

	/// <summary>
	/// nend広告表示
	/// </summary>
	public void NendBannerShow(string tag = "")
	{
        // An empty or null tag shows every nend banner; otherwise only the banner whose config
        // name equals the tag exactly, and an unknown tag does nothing.
        foreach (KeyValuePair<string, NendAdBanner> nendbanner in nendbanner_list)
        {
            if (nendbanner.Key == tag || string.IsNullOrEmpty(tag))
            {
                nendbanner.Value.Show();
            }
        }
	}

	/// <summary>
	/// nend広告非表示
	/// </summary>
	public void NendBannerHide(string tag = "")
	{
        foreach (KeyValuePair<string, NendAdBanner> nendbanner in nendbanner_list)
        {
            if (nendbanner.Key == tag || string.IsNullOrEmpty(tag))
            {
                nendbanner.Value.Hide();
            }
        }
	}

    /// <summary>
	/// nend広告表示
	/// </summary>
	public void NendRectangleShow(string tag = "")
    {
        // Uses nendrectangle_list with the same tag rule as NendBannerShow.
        foreach (KeyValuePair<string, NendAdBanner> nend in nendrectangle_list)
        {
            if (nend.Key == tag || string.IsNullOrEmpty(tag))
            {
                nend.Value.Show();
            }
        }
    }

    /// <summary>
    /// nend広告非表示
    /// </summary>
    public void NendRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdBanner> nend in nendrectangle_list)
        {
            if (nend.Key == tag || string.IsNullOrEmpty(tag))
            {
                nend.Value.Hide();
            }
        }
    }


    #endregion

    #region Nendアイコン広告

    #region 初期化
    private void NendIconInit()
    {
        // DpiRatio has already been set by LoadPrefs when Init reaches here.
        float ratio = DpiRatio;
        List<AdSetting.Nend.IconList> data = nenddata.IconsList;
        // NendIconCheck rejects an empty list or one whose first entry has no icons; later entries
        // with zero icons still pass and get an icon object with nothing laid out.
        if (!NendIconCheck(data))
        {
            return;
        }
        Transform parent = transform;
        if (data.Count > 0)
        {
            //アルファベット順に並べ替える
            foreach (Transform obj in parent.Cast<Transform>().OrderBy(t => t.name))
            {
                //AdSpriteBase
                AdSpriteBase ad_base = obj.GetComponent<AdSpriteBase>();
                if (ad_base != null)
                {
                    // As in the rectangle layout, Pointinit runs on each AdSpriteBase child before
                    // BaseObjList is read.
                    ad_base.Pointinit(AdCamera);
                    List<AdSpriteBase.BaseObj> renders = ad_base.BaseObjList;
                    for (int i = 0; i < data.Count; i++)
                    {
                        if (ad_base.basetag == data[i].name)
                        {
                            //設置数
                            for (int j = 0; j < data[i].パラメータ.icon.Length && j < renders.Count && j < 6; j++)
                            {
                                // At most six icons per entry are placed, and never more than the
                                // entry's icon array or the sprite's render objects; icon j takes
                                // its position from render object j.
                                Bounds rendermesh_bounds = renders[j].RenderBox;
                                float x = (int)AdCamera.WorldToScreenPoint(Vector3.right * rendermesh_bounds.min.x).x * ratio;
                                float y = (Screen.height - (int)AdCamera.WorldToScreenPoint(Vector3.up * rendermesh_bounds.max.y).y) * ratio;
                                // Unlike the rectangle, right here is the scaled screen x of the
                                // box's right edge, not a distance from the screen edge, so size =
                                // z - x is the scaled width. Example: screen x 100..260 with ratio
                                // 0.5 gives left 50, right 130, size 80.
                                float z = (int)AdCamera.WorldToScreenPoint(Vector3.right * rendermesh_bounds.max.x).x * ratio;
                                float w = (int)AdCamera.WorldToScreenPoint(Vector3.up * rendermesh_bounds.min.y).y * ratio;
                                data[i].パラメータ.icon[j].margin.left = x;
                                data[i].パラメータ.icon[j].margin.top = y;
                                data[i].パラメータ.icon[j].margin.right = z;
                                data[i].パラメータ.icon[j].margin.bottom = w;
                                data[i].パラメータ.icon[j].size = (int)(z - x);
                            }
                            // An icon object is created for every child whose basetag matches, so
                            // two sprites with the same tag give two objects named after the same
                            // index i, and only the first enters nendicon_list.
                            GameObject gameobj = new GameObject();
                            gameobj.name = PublicMethod.StringBuild("NendAdIcon", i.ToString("d2"));
                            gameobj.transform.parent = transform;
                            gameobj.transform.position = Vector3.zero;
							NendAdIcon icon = gameobj.AddComponent<NendAdIcon>();
							icon.SetParams(data[i].パラメータ);
                            if (!nendicon_list.ContainsKey(data[i].name))
                            {
                                nendicon_list.Add(data[i].name, icon);
                            }
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Nendアイコン広告のパラメーターチェック
    /// </summary>
    /// <param name="icondata"></param>
    /// <returns></returns>
    private bool NendIconCheck(List<AdSetting.Nend.IconList> icondata)
    {
        // The count check also keeps the icondata[0] access below in range.
        if (icondata.Count == 0)
        {
            Debug.LogWarning("AdManager------->Nend Icon Count Err");
            return false;
        }
        if (icondata[0].パラメータ.icon.Length == 0)
        {
            Debug.Log("AdManager------->Nend Icon Count Err");
            return false;
        }
        return true;
    }

    #endregion

    /// <summary>
    /// nendアイコン広告表示
    /// </summary>
    private void NendIconShow(string tag = "")
    {
        // Private, reached through NendIconsShow; uses the same tag rule as the banner lists.
        foreach (KeyValuePair<string, NendAdIcon> nendIcon in nendicon_list)
        {
            if (nendIcon.Key == tag || String.IsNullOrEmpty(tag))
            {
                nendIcon.Value.Show();
            }
        }
    }

    /// <summary>
    /// nendアイコン広告非表示
    /// </summary>
    private void NendIconHide(string tag = "")
    {
        foreach (KeyValuePair<string, NendAdIcon> nendIcon in nendicon_list)
        {
            if (nendIcon.Key == tag||String.IsNullOrEmpty (tag))
            {
                nendIcon.Value.Hide();
            }
        }
    }
    #endregion

    #region nendインタースティシャル広告

    #region 初期化
    /// <summary>
    /// Nendインタースティシャル広告初期化
    /// </summary>
    private void NendInterstitialInit()
    {
        // Demo mode replaces both ids whatever the configured account holds; live mode reads only
        // the android account, with spotID turned into a string to fit InterID.
        NendInterParam inter = nenddata.Interstitial;
        //デモモードの場合は広告IDを強制的にデモモードの設定にする
        if (inter.mode == NendInterParam.Mode.Demo)
        {
            interid.apiKey = "YOUR_NEND_DEMO_API_KEY";
			interid.spotID = "YOUR_NEND_DEMO_SPOT_ID";
        }
        else
        {
            //本番モードなら通常のNendの広告IDを設定
            interid.apiKey = inter.account.android.apiKey;
            interid.spotID = inter.account.android.spotID.ToString();
        }
        //起動時に広告の取得
		NendAdInterstitial.Instance.Load(interid.apiKey, interid.spotID);
        Debug.Log("NendInter->apiKey->" + interid.apiKey + "/spotID->" + interid.spotID);
        // The three handlers only log, so the load result is not kept anywhere in this class.
        NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
        NendAdInterstitial.Instance.AdShown += OnShowInterstitialAd;
        NendAdInterstitial.Instance.AdClicked += OnClickInterstitialAd;
        // Set last, after the ids and handlers, so NendInterstitialShow works only after this
        // method has run to its end.
        isinnterinit = true;
    }

    #endregion

    #region インタースティシャル広告表示関連
    /// <summary>
    /// Nendインタースティシャル広告表示
    /// </summary>
    public void NendInterstitialShow()
    {
        if (!isinnterinit)
        {
            Debug.LogWarning("AdManager----->NendInter Init Err");
            return;
        }
        // Shows by the same spot id that Load used.
        NendAdInterstitial.Instance.Show(interid.spotID);
    }

    /// <summary>
    /// インタースティシャルのロード完了イベントハンドラー
    /// </summary>
    /// <param name="sender">メッセージの送信者。通常はNendAdInterstitialインスタンス</param>
    /// <param name="args">ロードの結果を格納したパラメータ</param>
    public void OnFinishLoadInterstitialAd(object sender, NendAdInterstitialLoadEventArgs args)
    {
        // Status codes not listed here fall through without logging.
        switch (args.StatusCode)
        {
            case NendAdInterstitialStatusCode.SUCCESS:
                // 広告の初期化に成功しています。ここで広告を表示するメソッドを呼んでも大丈夫です。
                Debug.Log("広告のロード完了イベントを受け取りました。");
                break;
            case NendAdInterstitialStatusCode.INVALID_RESPONSE_TYPE:
                // 不正な広告タイプ。管理画面で発行した広告情報とSDKのAPIが正しいかチェックしてください。
                Debug.LogWarning("不正な広告タイプです。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_REQUEST:
                // 抽選リクエストに失敗。SDKのAPI、広告の表示条件などが正しいかチェックしてください。
                Debug.LogWarning("抽選リクエストに失敗しました。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_DOWNLOAD:
                // 広告のロード失敗。ネットワーク、NendIDなどが正しいかチェックしてください。
                Debug.LogWarning("広告のロードに失敗しました。");
                break;
        }
    }

    /// <summary>
    /// インタースティシャルのクリックイベントハンドラー
    /// </summary>
    /// <param name="sender">メッセージの送信者。通常はNendAdInterstitialインスタンス</param>
    public void OnClickInterstitialAd(object sender, NendAdInterstitialClickEventArgs args)
    {
        Debug.Log("広告のクリックイベントを受け取りました。");
    }

    /// <summary>
    /// インタースティシャルの表示イベントハンドラー
    /// </summary>
    /// <param name="sender">メッセージの送信者。通常はNendAdInterstitialインスタンス</param>
    public void OnShowInterstitialAd(object sender, NendAdInterstitialShowEventArgs args)
    {
        Debug.Log("広告の表示イベントを受け取りました。");
    }
    #endregion

    #endregion

    #region nendアイコン広告の表示切替

    /// <summary>
    /// Nend広告アイコン広告表示
    /// </summary>
    public void NendIconsShow(params string[] tag)
    {
        // With no arguments every icon is shown; with arguments each tag is matched on its own, so
        // an empty string among them also shows every icon.
        if (tag.Length == 0)
        {
            NendIconShow(string.Empty);
        }
        for (int i = 0; i < tag.Length; i++)
        {
            NendIconShow(tag[i]);
        }
    }

    /// <summary>
    /// Nend広告アイコン広告非表示
    /// </summary>
    public void NendIconsHide(params string[] tag)
    {
        if (tag.Length == 0)
        {
            NendIconHide(string.Empty);
        }
        for (int i = 0; i < tag.Length; i++)
        {
            NendIconHide(tag[i]);
        }
    }
    #endregion

    #region webviewバナー広告
    private void WebViewBannerInit()
    {
        //設定がなければ何もしない
        if (webviewdata.BannersList.Count > 0)
        {
            // Each webview banner receives AdCamera, its config entry and WebDpiRatio for its own
            // setup, so the camera and ratio must be set before this runs, as Init arranges.
            for (int i = 0; i < webviewdata.BannersList.Count; i++)
            {
                AdSetting.WebView.BannerList data = webviewdata.BannersList[i];
                GameObject gameobj = new GameObject();
                gameobj.name = PublicMethod.StringBuild("WebViewAdBanner", i.ToString("d2"));
                gameobj.transform.parent = transform;
                gameobj.transform.position = Vector3.zero;
				AdWebViewBanner web = gameobj.AddComponent<AdWebViewBanner>();
				web.BannerInit(AdCamera, data, WebDpiRatio);
                if (!webviewbanner_list.ContainsKey(data.name))
                {
                    webviewbanner_list.Add(data.name, web);
                }
            }
        }
    }

    private void WebViewRectangleInit()
    {
        //設定がなければ何もしない
        if (webviewdata.RectangleList.Count > 0)
        {
            // Same as the webview banners but stored in webviewrectangle_list and named
            // WebViewAdRectangle00 onward.
            for (int i = 0; i < webviewdata.RectangleList.Count; i++)
            {
                AdSetting.WebView.BannerList data = webviewdata.RectangleList[i];
                GameObject gameobj = new GameObject();
                gameobj.name = PublicMethod.StringBuild("WebViewAdRectangle", i.ToString("d2"));
                gameobj.transform.parent = transform;
                gameobj.transform.position = Vector3.zero;
                AdWebViewBanner web = gameobj.AddComponent<AdWebViewBanner>();
                web.BannerInit(AdCamera, data, WebDpiRatio);
                if (!webviewrectangle_list.ContainsKey(data.name))
                {
                    webviewrectangle_list.Add(data.name, web);
                }
            }
        }
    }
    
	/// <summary>
	/// webview広告表示
    /// </summary>
    public void WebViewBannerShow(string tag = "")
	{
        foreach (KeyValuePair<string, AdWebViewBanner> webview in webviewbanner_list)
        {
            if (webview.Key == tag || string.IsNullOrEmpty(tag))
            {
                webview.Value.Show();
            }
        }
    }

	/// <summary>
    /// webview広告非表示
    /// </summary>
    public void WebViewBannerHide(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> webview in webviewbanner_list)
        {
            if (webview.Key == tag || string.IsNullOrEmpty(tag))
            {
                webview.Value.Hide();
            }
        }
    }

    /// <summary>
    /// webview広告表示
    /// </summary>
    public void WebViewRectangleShow(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> web in webviewrectangle_list)
        {
            if (web.Key == tag || string.IsNullOrEmpty(tag))
            {
                web.Value.Show();
            }
        }
    }

    /// <summary>
    /// webview広告非表示
    /// </summary>
    public void WebViewRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, AdWebViewBanner> web in webviewrectangle_list)
        {
            if (web.Key == tag || string.IsNullOrEmpty(tag))
            {
                web.Value.Hide();
            }
        }
    }
    #endregion

    #region GoodAdインタースティシャル広告

    /// <summary>
    /// GoodAd初期化
    /// </summary>
    private void GoodAdInit()
    {
        GoodAdPlugin.Init();
    }

    /// <summary>
    /// GoodAd表示
    /// </summary>
    public void GoodAdShow()
    {
        GoodAdPlugin.GoodAdShow();
    }

    #endregion

    #region Apppウォール広告
	/// <summary>
	/// Appp初期化
	/// </summary>
    private void ApppInit()
    {
		// ApppUtility receives the Appp section taken in AdSettingLoad.
		ApppUtility.WallInit (apppdata);
    }

    /// <summary>
    /// Apppウォール表示
    /// </summary>
    private void ApppWallShow()
    {
        ApppUtility.WallShow();
    }
    #endregion

    #region imobileバナー広告

    private void ImobileBannerInit()
    {
        //設定がなければ何もしない
        if (imobiledata.BannersList.Count > 0)
        {
            for (int i = 0; i < imobiledata.BannersList.Count; i++)
            {
                // Setting the component's name renames its new GameObject; SetParams gets the
                // whole Imobile section plus this entry.
                ImobileAdBanner imobile = new GameObject().AddComponent<ImobileAdBanner>();
                imobile.name = PublicMethod.StringBuild("ImobileAdBanner", i.ToString("d2"));
                imobile.transform.parent = transform;
                imobile.transform.position = Vector3.zero;
                imobile.SetParams(imobiledata, imobiledata.BannersList[i]);
                if (!imobilebanner_list.ContainsKey(imobiledata.BannersList[i].name))
                {
                    imobilebanner_list.Add(imobiledata.BannersList[i].name, imobile);
                }
            }
        }
    }

    /// <summary>
    /// imobile広告表示
    /// </summary>
    public void ImobileBannerShow(string tag = "")
    {
        // Same tag rule as NendBannerShow, applied to the i-mobile banners.
        foreach (KeyValuePair<string, ImobileAdBanner> imobilebanner in imobilebanner_list)
        {
            if (imobilebanner.Key == tag || string.IsNullOrEmpty(tag))
            {
                imobilebanner.Value.Show();
            }
        }
    }

    /// <summary>
    /// imobile広告非表示
    /// </summary>
    public void ImobileBannerHide(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> imobilebanner in imobilebanner_list)
        {
            if (imobilebanner.Key == tag || string.IsNullOrEmpty(tag))
            {
                imobilebanner.Value.Hide();
            }
        }
    }

    #endregion

    #region imobileレクタングル広告

    /// <summary>
    /// imobileレクタングル初期化
    /// </summary>
    private void ImobileRectangleInit()
    {
        //設定がなければ何もしない
        if (imobiledata.RectangleList.Count > 0)
        {
            ImobileRectangleCreate();
        }
    }

    /// <summary>
    /// No sprite layout pass runs first here, unlike the nend rectangles; each entry is passed as
    /// configured together with the whole Imobile section.
    /// </summary>
    private void ImobileRectangleCreate()
    {
        for (int i = 0; i < imobiledata.RectangleList.Count; i++)
        {
            AdSetting.Imobile.BannerList data = imobiledata.RectangleList[i];
            ImobileAdBanner imobile = new GameObject().AddComponent<ImobileAdBanner>();
            imobile.name = PublicMethod.StringBuild("ImobileAdRectangle", i.ToString("d2"));
            imobile.transform.parent = transform;
            imobile.transform.position = Vector3.zero;
            imobile.SetParams(imobiledata, data);
            if (!imobilerectangle_list.ContainsKey(data.name))
            {
                imobilerectangle_list.Add(data.name, imobile);
            }
        }
    }

    /// <summary>
    /// imobile広告表示
    /// </summary>
    public void ImobileRectangleShow(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> imobilerectangle in imobilerectangle_list)
        {
            if (imobilerectangle.Key == tag || string.IsNullOrEmpty(tag))
            {
                imobilerectangle.Value.Show();
            }
        }
    }

    /// <summary>
    /// imobile広告非表示
    /// </summary>
    public void ImobileRectangleHide(string tag = "")
    {
        foreach (KeyValuePair<string, ImobileAdBanner> imobilerectangle in imobilerectangle_list)
        {
            if (imobilerectangle.Key == tag || string.IsNullOrEmpty(tag))
            {
                imobilerectangle.Value.Hide();
            }
        }
    }
    #endregion

    #region imobileビデオ広告

    /// <summary>
    /// ビデオ広告表示
    /// </summary>
	public void ImobileMovieShow(Action endaction)
    {
    }

	#endregion

	#region imobileインタースティシャル広告

	/// <summary>
	/// インタースティシャル初期化
	/// </summary>
	public void ImobileInterstitialInit()
    {
        // Each call creates a new GameObject and replaces the reference in inter.
        inter = new GameObject().AddComponent<ImobileAdFullScreen>();
        inter.name = "ImobileInterstitial";
        inter.transform.parent = transform;
        inter.SetParams(ImobileAdFullScreen.Type.Interstitial, imobiledata);
    }

    /// <summary>
    /// インタースティシャル表示
    /// </summary>
    public void ImobileInterstitialShow()
    {
        // inter exists only after ImobileInterstitialInit, which AdInit runs when the Imobile flag
        // is set, and InterstitialShow calls this only under that flag.
        inter.Show();
    }

	#endregion

	#region imobileウォール広告

	/// <summary>
	/// ウォール初期化
	/// </summary>
	public void ImobileWallInit()
    {
        // Same pattern with Type.Wall; MoreAppShow reaches ImobileWallShow only when WallType is
        // Imobile, the condition under which AdInit creates it.
        wall = new GameObject().AddComponent<ImobileAdFullScreen>();
        wall.name = "ImobileWal";
        wall.transform.parent = transform;
        wall.SetParams(ImobileAdFullScreen.Type.Wall, imobiledata);
    }

    /// <summary>
    /// ウォール表示
    /// </summary>
    public void ImobileWallShow()
    {
        wall.Show();
    }

	#endregion

	#region imobileテキストポップアップ広告

	/// <summary>
	/// テキストポップアップ初期化
	/// </summary>
	public void ImobileTextPopupInit()
    {
        // AdInit creates this whenever ImobileText is set, but InterstitialShow calls
        // ImobileTextPopupShow only when ImobileText is set without Imobile.
        textpop = new GameObject().AddComponent<ImobileAdFullScreen>();
        textpop.name = "ImobileTextPopup";
        textpop.transform.parent = transform;
        textpop.SetParams(ImobileAdFullScreen.Type.TextPopup, imobiledata);
    }

    /// <summary>
    /// テキストポップアップ表示
    /// </summary>
    public void ImobileTextPopupShow()
    {
        textpop.Show();
    }

    #endregion

    #region ディスプレイ情報取得
    /// <summary>
    /// Runs once per install: after "Dpi" is saved, later launches return early and keep the stored
    /// ratios and tablet flag.
    /// </summary>
    private static void GetDispInfo()
    {
        float dpiRatio = 0.5f;
        float webDpiRatio = 0.5f;
        // Read before the early return, so launches after the first get the stored flag.
        IsTablet = PlayerPrefs.GetInt("IsTablet", 0) == 1;
        if (PlayerPrefs.HasKey("Dpi"))
        {
            return;
        }
        //--------androidの取得方法--------
        //DisplayMetricsクラス作成
        using (var metrics = new AndroidJavaObject("android.util.DisplayMetrics"))
        {
            // UnityPlayerクラスのstaticフィールド"currentActivity"を取得
            using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            //activityからwindowmanagerを取得
            using (var windowmanager = unityActivity.Call<AndroidJavaObject>("getWindowManager"))
            //それをGetDefaultDisplay
            using (var display = windowmanager.Call<AndroidJavaObject>("getDefaultDisplay"))
            {
                try
                {
                    //getMetricsでdpi取得
                    display.Call("getMetrics", metrics);
                    // ディスプレイの密度（densityDpi）
                    // (160dpi を 1.0 として計算される論理密度)
                    int dpi = metrics.Get<int>("densityDpi");
                    // Ratios follow the density bucket: dpiRatio is about 160/dpi and webDpiRatio
                    // dpi/160, e.g. 320 gives 0.5 and 2. A density outside the listed buckets,
                    // such as 420, gives 1 and 1, though the raw value is still saved as "Dpi".
                    switch (dpi)
                    {
                        case 120:       //ldpi
                            dpiRatio = 1.333f;
                            webDpiRatio = 0.75f;
                            break;
                        case 160:       //mdpi
                            dpiRatio = 1f;
                            webDpiRatio = 1f;
                            break;
                        case 240:       //hdpi
                            dpiRatio = 0.666f;
                            webDpiRatio = 1.5f;
                            break;
                        case 320:       //xhdpi
                            dpiRatio = 0.5f;
                            webDpiRatio = 2f;
                            break;
                        case 480:       //xxhdpi
                            dpiRatio = 0.333f;
                            webDpiRatio = 3f;
                            break;
                        case 640:       //xxxhdpi
                            dpiRatio = 0.25f;
                            webDpiRatio = 4f;
                            break;
                        default:
                            dpiRatio = 1f;
                            webDpiRatio = 1f;
                            break;
                    }
                    // Saving "Dpi" marks the query as done; if a call before this throws, the key
                    // stays absent and the query repeats on the next launch.
                    PlayerPrefs.SetInt("Dpi", dpi);

                    //ここからディスプレイサイズ算出
                    int width = metrics.Get<int>("widthPixels");       // ディスプレイの幅
                    int height = metrics.Get<int>("heightPixels");      // ディスプレイの高さ
                    // Diagonal in inches from pixel counts over physical dpi. Example: 1080x1920
                    // pixels at 400 dpi both ways is 2.7 by 4.8 inches, a diagonal of about 5.51,
                    // so not a tablet; only above 6.5 counts as a tablet.
                    float xdpi = metrics.Get<float>("xdpi");        // dpi(横方向)
                    float ydpi = metrics.Get<float>("ydpi");        // dpi(縦方向)

                    //横方向の長さ(inch単位)
                    double lenWidthInch = width / xdpi;
                    //縦方向の長さ(inch単位)
                    double lenHeightInch = height / ydpi;
                    //対角線の長さ(inch単位)
                    double diagonalInch =
                        System.Math.Sqrt(System.Math.Pow(lenWidthInch, 2) +
                        System.Math.Pow(lenHeightInch, 2));

                    IsTablet = diagonalInch > 6.5;
                }
                catch (AndroidJavaException e)
                {
                    // Only AndroidJavaException is caught; the ratios saved below are then
                    // whatever was assigned before the failure, 0.5 if it came before the switch.
                    Debug.LogWarning("AdManager------>GetDispInfo Err");
                    Debug.LogException(e);
                }
            }
        }
        // Written on every run that gets past the early return, including after a caught failure;
        // LoadPrefs reads them right after GetDispInfo returns.
        PlayerPrefs.SetFloat("DpiRatio", dpiRatio);
        PlayerPrefs.SetFloat("WebDpiRatio", webDpiRatio);
        PlayerPrefs.SetInt("IsTablet", IsTablet ? 1 : 0);
    }
    #endregion
    /// <summary>
    /// Kept as a struct field, so NendInterstitialInit writes interid.apiKey and interid.spotID in
    /// place and NendInterstitialShow reads the same values.
    /// </summary>
    private struct InterID
    {
        public string apiKey;
        public string spotID;
    }
}
