// Stand-in for the ad SDKs (nend, i-mobile, web-view ads, GoodAd, Appp): plain objects that record their params and whether they are shown; no network.
// The game's ad settings schema (AdSetting, in src/) cannot be referenced from here, so the stand-ins
// that receive parts of it keep them as object.
using System;
using System.Collections.Generic;
using UnityEngine;
using NendUnityPlugin.Common;

namespace NendUnityPlugin.Common
{
    /// <summary>Where an ad sits on the screen; values are bit flags that can be OR-ed.</summary>
    [Flags]
    public enum Gravity
    {
        LEFT = 1,
        TOP = 2,
        RIGHT = 4,
        BOTTOM = 8,
        CENTER_HORIZONTAL = 16,
        CENTER_VERTICAL = 32,
    }

    public enum NendAdInterstitialStatusCode
    {
        SUCCESS = 0,
        INVALID_RESPONSE_TYPE = 1,
        FAILED_AD_REQUEST = 2,
        FAILED_AD_DOWNLOAD = 3,
    }
}

namespace NendUnityPlugin.Platform
{
    /// <summary>The native platform layer is not rebuilt; this namespace only exists because the game imports it.</summary>
    public static class NendPlatformInfo
    {
    }
}

namespace NendUnityPlugin.AD
{
    /// <summary>nend banner (also used for rectangles): records its params and whether it is shown.</summary>
    public class NendAdBanner : MonoBehaviour
    {
        public NendBannerParam Param;
        public bool IsShown;

        public void SetParams(NendBannerParam param) { Param = param; }
        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
    }

    /// <summary>nend icon ads: records its params and whether they are shown.</summary>
    public class NendAdIcon : MonoBehaviour
    {
        public NendIconParam Param;
        public bool IsShown;

        public void SetParams(NendIconParam param) { Param = param; }
        public void Show() { IsShown = true; }
        public void Hide() { IsShown = false; }
    }

    public class NendAdInterstitialLoadEventArgs : EventArgs
    {
        public NendAdInterstitialStatusCode StatusCode { get; set; }
    }

    public class NendAdInterstitialClickEventArgs : EventArgs { }

    public class NendAdInterstitialShowEventArgs : EventArgs { }

    /// <summary>
    /// nend interstitial: a plain singleton that records the ids it was loaded with and each spot it
    /// was asked to show. It fires no events by itself.
    /// </summary>
    public class NendAdInterstitial
    {
        static NendAdInterstitial instance;
        public static NendAdInterstitial Instance { get { return instance ?? (instance = new NendAdInterstitial()); } }

        public string ApiKey;
        public string SpotId;
        public readonly List<string> ShownSpots = new List<string>();

        public event EventHandler<NendAdInterstitialLoadEventArgs> AdLoaded;
        public event EventHandler<NendAdInterstitialShowEventArgs> AdShown;
        public event EventHandler<NendAdInterstitialClickEventArgs> AdClicked;

        public void Load(string apiKey, string spotId)
        {
            ApiKey = apiKey;
            SpotId = spotId;
        }

        public void Show(string spotId)
        {
            ShownSpots.Add(spotId);
        }

        /// <summary>Drops the singleton (for a test host).</summary>
        public static void Reset() { instance = null; }
    }
}

/// <summary>Margins of a nend ad, in density-independent units.</summary>
[Serializable]
public class NendMargin
{
    public float left;
    public float top;
    public float right;
    public float bottom;
}

[Serializable]
public class NendBannerParam
{
    public enum BannerSize
    {
        SIZE_300x250 = 0,
        SIZE_320x50 = 1,
        SIZE_320x100 = 2,
        SIZE_728x90 = 3,
    }

    public Gravity[] gravity = new Gravity[0];
    public bool adjustSize;
    public BannerSize size;
    public NendMargin margin = new NendMargin();
}

[Serializable]
public class NendIconParam
{
    [Serializable]
    public class Icon
    {
        public NendMargin margin = new NendMargin();
        public int size;
    }

    public Icon[] icon = new Icon[0];
}

[Serializable]
public class NendInterParam
{
    /// <summary>Demo uses nend's demo ids; Release uses the account below.</summary>
    public enum Mode
    {
        Demo = 0,
        Release = 1,
    }

    [Serializable]
    public class Android
    {
        public string apiKey;
        public int spotID;
    }

    [Serializable]
    public class Account
    {
        public Android android = new Android();
    }

    public Mode mode;
    public Account account = new Account();
}

/// <summary>i-mobile banner or rectangle: records its settings and whether it is shown.</summary>
public class ImobileAdBanner : MonoBehaviour
{
    /// <summary>The AdSetting.Imobile and AdSetting.Imobile.BannerList passed in.</summary>
    public object Setting;
    public object Banner;
    public bool IsShown;

    public void SetParams(object setting, object banner) { Setting = setting; Banner = banner; }
    public void Show() { IsShown = true; }
    public void Hide() { IsShown = false; }
}

/// <summary>i-mobile full-screen ad (interstitial, wall or text pop-up): records its kind and each show.</summary>
public class ImobileAdFullScreen : MonoBehaviour
{
    public enum Type
    {
        Interstitial = 0,
        Wall = 1,
        TextPopup = 2,
    }

    public Type Kind;
    /// <summary>The AdSetting.Imobile passed in.</summary>
    public object Setting;
    public int ShowCount;

    public void SetParams(Type type, object setting) { Kind = type; Setting = setting; }
    public void Show() { ShowCount++; }
}

/// <summary>Web-view banner: records its init values and whether it is shown.</summary>
public class AdWebViewBanner : MonoBehaviour
{
    public Camera Camera;
    /// <summary>The AdSetting.WebView.BannerList passed in.</summary>
    public object Data;
    public float DpiRatio;
    public bool IsShown;

    public void BannerInit(Camera camera, object data, float dpiRatio) { Camera = camera; Data = data; DpiRatio = dpiRatio; }
    public void Show() { IsShown = true; }
    public void Hide() { IsShown = false; }
}

/// <summary>Web-view hint menu: records the stage whose hint it shows and whether it is visible.</summary>
public class AdWebViewMenu : MonoBehaviour
{
    /// <summary>Stage passed to the last HintShow, or -1.</summary>
    public int HintStage = -1;
    public bool IsVisible;

    public void HintShow(int stageNo) { HintStage = stageNo; }
    public void SetVisibilityOn() { IsVisible = true; }
    public void SetVisibilityOff() { IsVisible = false; }
}

/// <summary>
/// Marker in the scene where an icon or rectangle ad is laid out. Each BaseObj holds the world
/// bounds of one slot; the host fills BaseObjList.
/// </summary>
public class AdSpriteBase : MonoBehaviour
{
    public class BaseObj
    {
        public Bounds RenderBox;
    }

    public string basetag;
    readonly List<BaseObj> baseObjList = new List<BaseObj>();
    public List<BaseObj> BaseObjList { get { return baseObjList; } }

    public void Pointinit(Camera camera) { }
}

/// <summary>GoodAd interstitial: counts inits and shows.</summary>
public static class GoodAdPlugin
{
    public static bool Initialized;
    public static int ShowCount;

    public static void Init() { Initialized = true; }
    public static void GoodAdShow() { ShowCount++; }
    public static void Reset() { Initialized = false; ShowCount = 0; }
}

/// <summary>Appp app wall: records the info it was given and counts shows.</summary>
public static class ApppUtility
{
    /// <summary>The AdSetting.ApppInfo passed in.</summary>
    public static object Info;
    public static int ShowCount;

    public static void WallInit(object info) { Info = info; }
    public static void WallShow() { ShowCount++; }
    public static void Reset() { Info = null; ShowCount = 0; }
}
