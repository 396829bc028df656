using System.Linq;

/// <summary>
/// The characters that each language's metadata text may hold. An empty text is valid.
/// </summary>
public static class UgcMetadataText
{
    /// <summary>
    /// Printable ASCII.
    /// </summary>
    public static bool ValidateEnglish(string text)
    {
        return text.All(c => c >= '\u0020' && c <= '\u007E');
    }

    /// <summary>
    /// English, CJK symbols and punctuation, hiragana, katakana, CJK ideographs, half- and full-width forms.
    /// </summary>
    public static bool ValidateJapanese(string text)
    {
        return text.All(c => ValidateChinese(c.ToString()) || (c >= '\u3040' && c <= '\u30FF'));
    }

    /// <summary>
    /// Traditional Chinese: the Japanese set less hiragana and katakana.
    /// </summary>
    public static bool ValidateChinese(string text)
    {
        return text.All(c => ValidateEnglish(c.ToString()) || (c >= '\u3000' && c <= '\u303F')
            || (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\uFF00' && c <= '\uFFEF'));
    }

    /// <summary>
    /// A character that any of the languages allows.
    /// </summary>
    public static bool ValidateAllLang(string text)
    {
        return ValidateJapanese(text);
    }
}
