using NendUnityPlugin.AD;
using UnityEngine;

public class AdTests
{
	/// <summary>A fresh app with these prefs and display density (null: no Android display), then a scene with the ad object.</summary>
	static AdManager Ads(int? dpi, params string[] prefs)
	{
		Scene.New();
		for (int i = 0; i < prefs.Length; i += 2) PlayerPrefs.SetString(prefs[i], prefs[i + 1]);
		if (dpi != null)
			AndroidJavaObject.DisplayMetrics = new Dictionary<string, object> { ["densityDpi"] = dpi, ["widthPixels"] = 1600, ["heightPixels"] = 2560, ["xdpi"] = 320f, ["ydpi"] = 320f };
		Load();
		return AdManager.Instance;
	}

	/// <summary>
	/// Loading Title again rebuilds the ad objects, so later asserts see whatever the prefs and
	/// display table hold at that moment.
	/// </summary>
	static void Load()
	{
		Scene.Load("Title", () =>
		{
			var ad = Scene.Obj("Ad").AddComponent<AdManager>();
			Scene.Set(ad, "setting", Scene.Asset<AdSetting>("AdSetting.json"));
			Scene.Obj("AdCamera", ad).AddComponent<tk2dCamera>();
			var icons = Scene.Obj("IconBase", ad).AddComponent<AdSpriteBase>();
			icons.basetag = "アイコン";
			icons.BaseObjList.Add(new AdSpriteBase.BaseObj { RenderBox = new Bounds(new Vector3(100, 1000), new Vector3(80, 80)) });
		});
	}

	static T Ad<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Names are built as prefix + "0" + index, so this fits only n up to 10; for example
	/// Shown("NendAdBanner", 4) reads NendAdBanner00 to NendAdBanner03.
	/// </summary>
	static bool[] Shown(string prefix, int n) { return Enumerable.Range(0, n).Select(i => Ad<NendAdBanner>(prefix + "0" + i).IsShown).ToArray(); }

	[Fact]
	public void NendAdsByDefaultWithTheDensityMeasuredOnce()
	{
		var ad = Ads(320);
		Assert.Equal((0.5f, 2f, 320, true), (AdManager.DpiRatio, AdManager.WebDpiRatio, PlayerPrefs.GetInt("Dpi", 0), AdManager.IsTablet));
		ad.BannerShow("上段バナー");
		Assert.Equal(new[] { false, false, true, false }, Shown("NendAdBanner", 4));
		ad.BannerShow();
		ad.BannerHide("下段バナー");
		Assert.Equal(new[] { false, true, true, true }, Shown("NendAdBanner", 4));
		ad.RectangleShow("レクタングル");
		Assert.True(Ad<NendAdBanner>("NendAdRectangle00").IsShown);
		ad.RectangleHide();
		Assert.False(Ad<NendAdBanner>("NendAdRectangle00").IsShown);

		var icon = Ad<NendAdIcon>("NendAdIcon00");
		ad.NendIconsShow("アイコン");
		Assert.True(icon.IsShown);
		var m = icon.Param.icon[0].margin;
		Assert.Equal((30f, 48f, 70f, 480f, 40), (m.left, m.top, m.right, m.bottom, icon.Param.icon[0].size));

		ad.InterstitialShow();
		Assert.Equal("YOUR_NEND_DEMO_API_KEY", NendAdInterstitial.Instance.ApiKey);
		Assert.Equal(new[] { "YOUR_NEND_DEMO_SPOT_ID" }, NendAdInterstitial.Instance.ShownSpots);
		Assert.Equal(0, GoodAdPlugin.ShowCount);
		ad.MoreAppShow();
		Assert.Equal(1, ApppUtility.ShowCount);
		Assert.Same(ad.AdSettings.Appp, ApppUtility.Info);

		// After the density changes to 480 and the scene reloads, the test still expects the
		// ratios measured at 320, which matches the test's name about measuring density once.
		AndroidJavaObject.DisplayMetrics["densityDpi"] = 480;
		Load();
		Assert.Equal((0.5f, 2f, true), (AdManager.DpiRatio, AdManager.WebDpiRatio, AdManager.IsTablet));
	}

	[Fact]
	public void ImobileModesFromPrefsWithoutAnAndroidDisplay()
	{
		var ad = Ads(null, "bannermode", "imobile", "rectanglemode", "imobile", "interstitialmode", "goodad,imobile", "wallmode", "imobile");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("WebDpiRatio", 0));
		Assert.False(PlayerPrefs.HasKey("Dpi"));
		ad.BannerShow("上段バナー");
		ad.RectangleShow();
		Assert.Equal(new[] { "ImobileAdBanner02", "ImobileAdRectangle00" }, Object.FindObjectsOfType<ImobileAdBanner>().Where(b => b.IsShown).Select(b => b.name));
		ad.InterstitialShow();
		ad.MoreAppShow();
		Assert.Equal(1, GoodAdPlugin.ShowCount);
		Assert.Equal(1, Ad<ImobileAdFullScreen>("ImobileInterstitial").ShowCount);
		Assert.Equal(1, Ad<ImobileAdFullScreen>("ImobileWal").ShowCount);
		Assert.Empty(NendAdInterstitial.Instance.ShownSpots);
		Assert.Equal(0, ApppUtility.ShowCount);
		Assert.Empty(Object.FindObjectsOfType<NendAdBanner>());
	}

	[Fact]
	public void WebViewBannersAndTheTwoImobileKindsExclusive()
	{
		var ad = Ads(480, "bannermode", "webview", "interstitialmode", "imobile,imobiletext");
		var web = Object.FindObjectsOfType<AdWebViewBanner>();
		Assert.Equal(4, web.Length);
		Assert.All(web, w => Assert.Equal((3f, ad.AdCamera), (w.DpiRatio, w.Camera)));
		ad.BannerShow("下段Up中バナー");
		Assert.Equal(new[] { false, true, false, false }, web.Select(w => w.IsShown));
		ad.InterstitialShow();
		Assert.Equal(new[] { 0, 0 }, Object.FindObjectsOfType<ImobileAdFullScreen>().Select(f => f.ShowCount));

		// Only imobiletext remains, so after the reload the text popup must show once and
		// ImobileInterstitial must no longer exist.
		PlayerPrefs.SetString("interstitialmode", "imobiletext");
		Load();
		AdManager.Instance.InterstitialShow();
		Assert.Equal(1, Ad<ImobileAdFullScreen>("ImobileTextPopup").ShowCount);
		Assert.Null(GameObject.Find("ImobileInterstitial"));
	}

	[Fact]
	public void WithAdsOffOnlyTheNendBannersAreMade()
	{
		var ad = Ads(320, "adenable", "adoff", "interstitialmode", "goodad");
		Assert.False(AdManager.IsAd);
		Assert.Equal(4, Object.FindObjectsOfType<NendAdBanner>().Length);
		Assert.Empty(Object.FindObjectsOfType<NendAdIcon>());
		Assert.False(GoodAdPlugin.Initialized);
		Assert.Null(ApppUtility.Info);
		ad.BannerShow("下段バナー");
		Assert.True(Ad<NendAdBanner>("NendAdBanner00").IsShown);
	}

	[Fact]
	public void PauseThenResumeInAStageShowsOneGoodAd()
	{
		Scene.New();
		Scene.Stage(1);
		// A pause followed by a resume shows one GoodAd. A second resume with no pause in between
		// must not raise the count.
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		Assert.Equal(1, GoodAdPlugin.ShowCount);
		Engine.ApplicationPause(false);
		Assert.Equal(1, GoodAdPlugin.ShowCount);
	}
}
