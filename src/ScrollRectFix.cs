/*
 * Keeps two separately assigned scrollbars in step with the ScrollRect on the same object. Start
 * subscribes to the scroll event, which copies the normalized positions into the bars. Update
 * repeats that copy every frame and resizes each bar from the viewport-to-content ratio, hiding a
 * bar when the content fits.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Фиксит Scrollbar с ScrollRect
/// </summary>
public class ScrollRectFix : MonoBehaviour
{
    /// <summary>
    /// Оригинальный горизонтальный скроллбар ScrollRect-a
    /// </summary>
    public Scrollbar horizontalScrollbarCorrect;

    /// <summary>
    /// Оригинальный вертикальный скроллбар ScrollRect-a
    /// </summary>
    public Scrollbar verticalScrollbarCorrect;

    /// <summary>
    /// Ссылка на ScrollRect
    /// </summary>
    protected ScrollRect scrollRect;

    /// <summary>
    /// Обновление состояние скроллбаров
    /// </summary>
    /// <param name="_value"></param>
    protected void UpdateStateScrollbars(Vector2 _value)
    {
        if (horizontalScrollbarCorrect)
        {
            horizontalScrollbarCorrect.value = scrollRect.horizontalNormalizedPosition;
        }

        if (verticalScrollbarCorrect)
        {
            verticalScrollbarCorrect.value = scrollRect.verticalNormalizedPosition;
        }
    }

    /// <summary>
    /// Инициаизация размера скроллбара
    /// </summary>
    /// <param name="_scrollBar">Скроллбар</param>
    protected void InitSizeScrollbar(Scrollbar _scrollBar)
    {
        if (scrollRect && _scrollBar)
        {
            // A bar other than verticalScrollbarCorrect uses widths. For example, a 300-high
            // viewport over 600-high content gives a size of 0.5.
            float size = _scrollBar == verticalScrollbarCorrect
                ? scrollRect.viewport.rect.height / scrollRect.content.rect.height
                : scrollRect.viewport.rect.width / scrollRect.content.rect.width;
            if (_scrollBar.size != size)
            {
                _scrollBar.size = size;
            }

            // When the content is no larger than the viewport, size is 1 or more and the bar is
            // hidden.
            bool activityNeeded = size < 1;

            if (_scrollBar.IsActive() != activityNeeded)
            {
                _scrollBar.gameObject.SetActive(activityNeeded);
            }
        }
    }

    /// <summary>
    /// Инициаизация размера скроллбаров
    /// </summary>
    public void UpdateScrollbarSize()
    {
        InitSizeScrollbar(horizontalScrollbarCorrect);
        InitSizeScrollbar(verticalScrollbarCorrect);
    }

    protected virtual void Start()
    {
        scrollRect = gameObject.GetComponent<ScrollRect>();
        if (scrollRect)
        {
            // This removes every listener on the event, not just earlier copies of this one.
            scrollRect.onValueChanged.RemoveAllListeners();
            scrollRect.onValueChanged.AddListener(UpdateStateScrollbars);
        }
        UpdateScrollbarSize();
    }

    protected virtual void Update()
    {
        if (scrollRect)
        {
            // The argument is ignored, because positions are read straight from scrollRect.
            UpdateStateScrollbars(Vector2.zero);
            UpdateScrollbarSize();
        }
    }
}
