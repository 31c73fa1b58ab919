/// <summary>
/// Two store review URL strings, one for phone builds and one for iPad builds, as compile-time
/// constants.
/// </summary>
public static class GameConstants
{
    public const string ITUNES_URL = "https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=YOUR_APP_ID";
    public const string ITUNES_URL_iPad = "https://userpub.itunes.apple.com/WebObjects/MZUserPublishing.woa/wa/addUserReview?id=YOUR_IPAD_APP_ID";
}
