/// <summary>
/// 広告の種類
/// </summary>
public static class AdType
{
    /// <summary>バナー広告の配信元</summary>
    public enum AdBannerType
    {
        /// <summary>
        /// Zero is the first member, so an unset field of this enum reads as Nend.
        /// </summary>
        Nend = 0,
        WebView,
        Imobile,
    }

    /// <summary>レクタングル広告の配信元</summary>
    public enum AdRectangleType
    {
        Nend = 0,
        WebView,
        Imobile,
    }

    /// <summary>ウォール広告の配信元</summary>
    public enum AdWallType
    {
        App = 0,
        Imobile,
    }

    /// <summary>インタースティシャル広告の配信元（複数可）</summary>
    [System.Flags]
    public enum AdInterstitialType
    {
        /// <summary>
        /// Values combine with bitwise OR, e.g. Nend | Imobile = 1 | 4 = 5, and None (0) means no
        /// interstitial source at all.
        /// </summary>
        None = 0,
        Nend = 1,
        GoodAd = 2,
        Imobile = 4,
        ImobileText = 8,
    }

    /// <summary>ビデオ広告の配信元</summary>
    public enum AdMovieType
    {
        Imobile = 0,
    }
}
