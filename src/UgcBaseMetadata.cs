/*
 * Holds serializable names and comments in three languages plus a creator string, and can strip
 * leading and trailing whitespace from all seven in place.
 */
using System;

[Serializable]
public class UgcBaseMetadata
{
    /// <summary>
    /// Needs every field to be non-null, since Trim is called on each; the empty-string defaults
    /// hold until a field is reassigned.
    /// </summary>
    public void TrimString()
    {
        UGC_NAME_JA = UGC_NAME_JA.Trim();
        UGC_NAME_EN = UGC_NAME_EN.Trim();
        UGC_NAME_ZH_TW = UGC_NAME_ZH_TW.Trim();

        UGC_COMMENT_JA = UGC_COMMENT_JA.Trim();
        UGC_COMMENT_EN = UGC_COMMENT_EN.Trim();
        UGC_COMMENT_ZH_TW = UGC_COMMENT_ZH_TW.Trim();

        UGC_CREATOR = UGC_CREATOR.Trim();
    }

    public string UGC_NAME_JA = "";
    public string UGC_NAME_EN = "";
    public string UGC_NAME_ZH_TW = "";

    public string UGC_COMMENT_JA = "";
    public string UGC_COMMENT_EN = "";
    public string UGC_COMMENT_ZH_TW = "";

    public string UGC_CREATOR = "";

}
