// Stand-in for NGUI's Localization: the languages the game knows and the one in use.
public static class Localization
{
    static readonly string[] mKnownLanguages = { "English", "Chinese" };
    static string mLanguage = "English";

    public static string[] knownLanguages
    {
        get { return mKnownLanguages; }
    }

    // Only a known language can be selected; any other name leaves the language as it is.
    public static string language
    {
        get { return mLanguage; }
        set
        {
            if (System.Array.IndexOf(mKnownLanguages, value) >= 0)
                mLanguage = value;
        }
    }
}
