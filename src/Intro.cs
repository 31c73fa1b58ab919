/// <summary>
/// The locale is static, so it lasts for the whole process.
/// </summary>
public static class Intro
{
    // "" for English, else "de", "es", "fr", "it", "ja" or "zh-hans"
    public static string Locale = string.Empty;
}
