/*
 * Caches sprites by file name in one lazily created shared instance. LoadResources preloads the
 * shop icons of the repository items that need them. GetSprite serves later requests from the
 * cache, loading and caching a missing name through Resources.Load on first use.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourceManager
{
    private static ResourceManager instance;
    public bool isInited = false;

    protected Dictionary<string, Sprite> spriteList = new Dictionary<string, Sprite>();

    public ResourceManager()
    {
    }

    public static ResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResourceManager();
            }
            return instance;
        }
    }

    public void LoadResources()
    {
        LoadSprites();
        // Set once preloading ends, even if some icons failed to load.
        isInited = true;
    }

    protected void LoadSprites()
    {
        foreach (var item in AllItemsRepository.Instance.itemList.FindAll(x => x.NeedLoadResource() == true && x.FullIconFileName() != string.Empty))
        {
            Sprite tmpSprite = null;
            // A failing icon load is logged as a warning and skipped, so one bad entry does not
            // stop the rest.
            try
            {
                tmpSprite = item.LoadShopIconSprite(item.FullIconFileName());
            }
            catch
            {
                Debug.LogWarning(string.Format("Не найден ресурс {0}", item.FullIconFileName()));
            }


            // Unity's bool conversion skips null or destroyed sprites; for a duplicate name the
            // first sprite loaded is kept.
            if (tmpSprite)
            {
                if (spriteList.ContainsKey(item.FullIconFileName()) == true)
                {
                    Debug.LogWarning(string.Format("Спрайт {0} уже был загружен", item.FullIconFileName()));
                }
                else
                {
                    spriteList.Add(item.FullIconFileName(), tmpSprite);
                }
            }
        }
    }

    protected Sprite LoadSprite(string _spriteFileName)
    {
        Sprite retSprite;
        if (spriteList.ContainsKey(_spriteFileName) == true)
        {
            retSprite = spriteList[_spriteFileName];
        }
        else
        {
            // Resources.Load returns null for a missing path, and that null is cached too, so
            // later requests for the name return null without loading again.
            retSprite = Resources.Load<Sprite>(_spriteFileName);
            spriteList[_spriteFileName] = retSprite;
        }
        return retSprite;
    }

    public Sprite GetSprite(string _name)
    {
        Sprite spr = null;

        if (spriteList.ContainsKey(_name) == true)
        {
            spr = spriteList[_name];
        }
        else
        {
            spr = LoadSprite(_name);
        }

        return spr;
    }
}
