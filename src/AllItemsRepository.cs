/// <summary>
/// Registry of every item description made; each ItemDescription adds itself from its constructor.
/// LangManager clears it before the catalogues are rebuilt in a new language.
/// </summary>
public class AllItemsRepository : ItemRepository
{
    private static AllItemsRepository instance;

    public static AllItemsRepository Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AllItemsRepository();
            }
            return instance;
        }
    }
}
