using UnityEngine;

/// <summary>
/// Scene component holding the fonts LangManager applies to every Text for the chosen language.
/// </summary>
public class PreloadIniter : MonoBehaviour
{
    private static PreloadIniter instance;

    public Font androidArialBoldFont;
    public Font arialNormalFont;

    /// <summary>
    /// Lazy lookup; returns null when no such component exists.
    /// </summary>
    public static PreloadIniter Instance
    {
        get
        {
            if (!instance)
            {
                PreloadIniter[] initers = Resources.FindObjectsOfTypeAll<PreloadIniter>();
                if (initers.Length > 0)
                {
                    instance = initers[0];
                }
            }
            return instance;
        }
    }
}
