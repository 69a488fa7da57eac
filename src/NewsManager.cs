using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_5_3_OR_NEWER
using UnityEngine.Networking;
#endif

public class NewsManager : MonoBehaviour
{
    public const int NEWS_ID_NULL = 0;

    public const int DELAY = 30;
    public const int START_LVL = 5;

    public const string NEWS_ID_KEY = "NEWS_ID_KEY_";
    public const char NEWS_SPLITTER = '|';

    public const string NULL_NEWS_TXT = "0";

    protected string newsIdListGlobal = string.Empty;
    protected string newsIdListTmp = string.Empty;

    protected bool newsWasRead = false;

    protected bool isCoroutineStarted = false;

    protected Coroutine readServerNewsCoroutine = null;

    #region Singletone

    private static NewsManager instance;

    public static NewsManager Instance
    {
        get
        {
            try
            {
                if (!instance)
                {
                    var objects = Resources.FindObjectsOfTypeAll<NewsManager>();
                    if (objects.Length > 0)
                    {
                        instance = objects[0];
                    }
                }
            }
            catch (Exception _ex)
            {
                Debug.LogError("NewsManager.Instance | " + _ex.Message);
            }

            return instance;
        }
    }
    #endregion

    public static void ShowNews()
    {
        if (Instance && Singleton.Instance.IsGameDataManagerNotNull())
        {
            Instance.BuildNewsIdList();
        }
    }

    public static void ResetNews()
    {
        if (Instance)
        {
            Instance.DoResetNews();
        }
    } 
    protected void DoResetNews()
    {
        newsWasRead = false;
        newsIdListGlobal = string.Empty;
        newsIdListTmp = string.Empty;
    }
    protected void BuildNewsIdList()
    {
        try
        {
            string newsIdListLocal = string.Empty;

            var newsIdList = new int[3];
            var newsInited = false;

            if (!newsWasRead && StockManager.Instance != null && StockManager.Instance.IsNewsEnabled)
            {
                if (StockManager.Instance.NewsId_1 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_1)) { newsIdList[0] = StockManager.Instance.NewsId_1; newsInited = true; }
                if (StockManager.Instance.NewsId_2 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_2)) { newsIdList[1] = StockManager.Instance.NewsId_2; newsInited = true; }
                if (StockManager.Instance.NewsId_3 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_3)) { newsIdList[2] = StockManager.Instance.NewsId_3; newsInited = true; }

                if (newsInited)
                {
                    Array.Sort(newsIdList);
                    foreach (int _itemId in newsIdList)
                    {
                        if (_itemId > NEWS_ID_NULL)
                        {
                            newsIdListLocal = newsIdListLocal + ((newsIdListLocal.Length > 0) ? "," : string.Empty) + _itemId.ToString();
                        }
                    }
                }



                if (!string.IsNullOrEmpty(newsIdListLocal))
                {

                    newsIdListGlobal = newsIdListLocal;
                    if (!isCoroutineStarted)
                    {
                        isCoroutineStarted = true;
                        readServerNewsCoroutine = StartCoroutine(ReadServerNews());
                    }                    
                }
                else
                {
                    newsIdListGlobal = string.Empty;
                }
            }
        }
        catch (Exception _ex)
        {
            Debug.LogError("NewsManager.BuildNewsIdList() | " + _ex.Message);
        }
        
    }

    public static string BuildNewsIdStr(int _id)
    {
        return NEWS_ID_KEY + _id.ToString();
    }
    
    public static bool NewsIdIsRead(int _id)
    {
        return PlayerPrefs.HasKey(BuildNewsIdStr(_id));
    }

    public static void SetNewsIdAsRead(int _id)
    {
        PlayerPrefs.SetInt(BuildNewsIdStr(_id), 1);
    }

    protected void RequestNews()
    {
        StartCoroutine(DoRequestNews());
    }

    #region Coroutines
    IEnumerator<WaitForSeconds> ReadServerNews()
    {
        while (true)
        {
            if (!string.IsNullOrEmpty(newsIdListGlobal) && Singleton.Instance.IsGameDataManagerNotNull() && Singleton.Instance.gameDataManager.playerState.Lvl > START_LVL)
            {
                RequestNews();                
            }
            yield return new WaitForSeconds(DELAY);
        }
    }

    IEnumerator DoRequestNews()
    {
        newsIdListTmp = newsIdListGlobal;
        newsIdListGlobal = string.Empty;

        var form = new WWWForm();
        form.AddField("newsId", newsIdListTmp);
        form.AddField("newsLang", LangManager.Instance.CurrentLanguage.ToString());                

        var www = UnityWebRequest.Post(FraudManager.BuildRequestUrlMain("news.php"), form);
        yield return www.Send();

        if (www.isError)
        {
            newsIdListGlobal = newsIdListTmp;
            newsIdListTmp = string.Empty;            
        }
        else
        {
            newsIdListTmp = string.Empty;
            newsIdListGlobal = string.Empty;

            if (StockManager.Instance.NewsId_1 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_1)) SetNewsIdAsRead(StockManager.Instance.NewsId_1);
            if (StockManager.Instance.NewsId_2 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_2)) SetNewsIdAsRead(StockManager.Instance.NewsId_2);
            if (StockManager.Instance.NewsId_3 != NEWS_ID_NULL && !NewsIdIsRead(StockManager.Instance.NewsId_3)) SetNewsIdAsRead(StockManager.Instance.NewsId_3);


            if (!newsWasRead)
            {
                newsWasRead = true;
                ParseNews(www.downloadHandler.text);
            }
            
        }
    }
    #endregion

    protected void ParseNews(string _news)
    {
        try
        {
            if (_news.Length > 0)
            {
                string[] newsList = _news.Split(NEWS_SPLITTER);
                
                string newsForShow = string.Empty;
                foreach (string item in newsList)
                {
                    if (!string.IsNullOrEmpty(item) && item != NULL_NEWS_TXT)
                    {
                        if (newsForShow.Length > 0)
                        {
                            newsForShow += "\n" +
                                           "                                                     " +
                                           "<b><size=20>_________</size></b>" + "\n\n";
                        }
                        newsForShow += item.Replace(@"\n", "\n");
                    }                    
                }

                if (newsForShow.Length > 0)
                {
                    NewsWindowController.ShowNewsStatic(newsForShow);
                }
            }

            if (readServerNewsCoroutine != null)
            {
                StopCoroutine(readServerNewsCoroutine);
                readServerNewsCoroutine = null;
            }
            
            isCoroutineStarted = false;
            
        }
        catch (Exception _ex)
        {
            Debug.LogError("NewsManager.ShowNews() | " + _ex.Message);
        }
        

        
    }
}
