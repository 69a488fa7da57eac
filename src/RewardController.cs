using UnityEngine;

public class RewardController : ChildSceneItem
{
    /// <summary>
    /// Источник звука награды
    /// </summary>
    public AudioSource audioSource;

    /// <summary>
    /// Запускающий анимацию на закрытие награды
    /// </summary>
    public const string ONCLICK_TRIGGER_NAME = "OnClick";

    /// <summary>
    /// Запускающий анимацию награды при выпадении
    /// </summary>
    public const string ONSTART_TRIGGER_NAME = "OnStart";

    /// <summary>
    /// Ссылка на аниматор
    /// </summary>
    protected Animator animator;
    /// <summary>
    /// Fetched lazily because triggers can be set before Start runs, e.g. by RunRewardAnimation
    /// right after activating the object.
    /// </summary>
    protected Animator Animator
    {
        get
        {
            if (!animator)
            {
                animator = GetComponent<Animator>();
            }
            return animator;
        }
    }

    /// <summary>
    /// Ссылка на контроллер машинки,
    /// являющийся родителем данного геймобъекта
    /// </summary>
    protected MachineController machineController;

    /// <summary>
    /// Инициализация объекта
    /// </summary>
    /// <param name="_parent">Ссылка на родительский клеточный объект</param>
    /// <param name="_pivot">Pivot</param>
    /// <param name="_posOffset">Смещение позиции</param>
    public override void Init(GameObject _parent, Vector2 _pivot, Vector3 _posOffset)
    {
        base.Init(_parent, _pivot, _posOffset);
        // Searches from the parent upward. If nothing is found only an error is logged, yet Hide
        // needs this reference.
        machineController = parent.GetComponentInParent<MachineController>();

        if (!machineController)
        {
            Debug.LogError("RewardController.Init() не найден MachineController в родителе");
        }
    }

    /// <summary>
    /// Воспроизведение звука
    /// </summary>
    public void PlaySound()
    {
        if (SettingManager.Instance.PlayOtherSounds)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Запуск анимации на закрытие награды
    /// </summary>
    public void RunHideAnimation()
    {
        Animator.SetTrigger(ONCLICK_TRIGGER_NAME);
    }

    /// <summary>
    /// Запуск анимации при выпадении награды
    /// </summary>
    public void RunRewardAnimation()
    {
        // Activated first so the Animator is running when the trigger is set.
        gameObject.SetActive(true);
        Animator.SetTrigger(ONSTART_TRIGGER_NAME);
    }

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    protected override bool IsSprite()
    {
        return true;
    }

    /// <summary>
    /// Скрытие награды и сброс её у машинки
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        // Clears the reward on the owning machine after hiding.
        machineController.ResetReward();
    }
}
