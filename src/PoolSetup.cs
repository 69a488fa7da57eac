using UnityEngine;

/// <summary>
/// The scene object that holds the pool settings and, as their parent, the free pooled objects.
/// The pools are made on Awake and again after a change of language (LangManager.ChangeLanguage).
/// </summary>
public class PoolSetup : MonoBehaviour
{
    private static PoolSetup instance;

    public PoolManager.PoolPart[] pools = new PoolManager.PoolPart[0];

    public static PoolSetup Instance
    {
        get
        {
            if (!instance)
            {
                // Inactive objects are found too, as for the other scene managers
                PoolSetup[] setups = Resources.FindObjectsOfTypeAll<PoolSetup>();
                if (setups.Length > 0)
                {
                    instance = setups[0];
                }
                else
                {
                    Debug.LogError("PoolSetup не найден");
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        Initialize();
    }

    public void Initialize()
    {
        PoolManager.Initialize(pools, transform);
    }
}
