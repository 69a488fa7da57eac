/*
 * Holds the settings a window tab passes to its content controller and, for server-backed tabs,
 * fetches their data. GetBackgroundPrefab and TabButtonOffset supply defaults that subclasses can
 * override. contentDownloaderType decides both the result of IsServerData and which downloader
 * component the first Download adds to the controller's game object. That component is cached and
 * reused on later calls.
 */
using UnityEngine;


/// <summary>
/// Данные для вывода контента на вкладе окна.
/// defaultWindowType - содержит информацию по табу какой тип дефолтного окна нужно вывести на основной плоскости.
/// </summary>
public class WindowTabContent
{
    public string tabName;
    public bool needReinit;
    public ItemDescription.ItemPrefabType itemPrefabType; // Куб\лист 
    public string headerTxt;
    public string infoTxt;
    public GameObject contentPanel;
    public WindowDefaultController.DefaultWindowType defaultWindowType;
    public ContentDownloaderType contentDownloaderType;
    /// <summary>
    /// Null until the first Download that finds a matching type.
    /// </summary>
    protected ContentDownloader contentDownloader;

    public enum ContentDownloaderType
    {
        None = 0,
        RatingEfficiency = 1, RatingProfitRub = 2, RatingProfitGold = 3, RatingGetLvl = 4, RatingCountry = 5
    }

    public WindowTabContent()
    {
    }

    public virtual GameObject GetBackgroundPrefab()
    {
        return Singleton.Instance.uiManager.prefabWindowContent;
    }

    public virtual Vector3 TabButtonOffset()
    {
        return Vector3.zero;
    }

    /// <summary>
    /// True for every rating type and false only for None.
    /// </summary>
    public virtual bool IsServerData()
    {
        return !(contentDownloaderType == ContentDownloaderType.None);
    }

    public virtual void Download(WindowContentController _windowContentController)
    {
        // Unity's null test, so a component that has been destroyed is also added again.
        if (!contentDownloader) {
            AddComponentContentDownloader(_windowContentController);
        }
        if (contentDownloader) {
            contentDownloader.Download(_windowContentController, this);
        }
    }

    public void AddComponentContentDownloader(WindowContentController _windowContentController)
    {
        // None, or any value not listed here, adds nothing, which leaves Download without a
        // downloader and with no effect.
        switch (contentDownloaderType) {
            case ContentDownloaderType.RatingEfficiency:    contentDownloader = _windowContentController.gameObject.AddComponent<ContentDownloaderRatingEfficiency>(); break;
            case ContentDownloaderType.RatingProfitGold:    contentDownloader = _windowContentController.gameObject.AddComponent<ContentDownloaderRatingProfitGold>(); break;
            case ContentDownloaderType.RatingProfitRub:     contentDownloader = _windowContentController.gameObject.AddComponent<ContentDownloaderRatingProfitRub>(); break;
            case ContentDownloaderType.RatingGetLvl:        contentDownloader = _windowContentController.gameObject.AddComponent<ContentDownloaderRatingGetLvl>(); break;
            case ContentDownloaderType.RatingCountry:       contentDownloader = _windowContentController.gameObject.AddComponent<ContentDownloaderRatingCountry>(); break;
        }
    }
}
