/*
 * Shows counts of workers, engineers and repairers against the need reported by the HR manager, as
 * text and as horizontal bars. UpdateInfo reads the counts and colours the text by surplus or
 * shortfall. InitGraph then sizes a main bar and an extra bar for workers and engineers; repairers
 * get only a main bar. Bar widths come in steps of lineLengthPerOne, capped at graphXLineDefault
 * steps, which InitGraph derives from the background width until Start has run once.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmplInfoContentPanelController : ContentPanelController
{
    /// <summary>
    /// Width of one employee step on a bar, in UI units.
    /// </summary>
    public float lineLengthPerOne = 15;
    /// <summary>
    /// Number of steps that fit across the graph; recomputed from the background image on every
    /// refresh before constIsCalculated is set.
    /// </summary>
    public int graphXLineDefault = 18;

    public const float GRAPH_SPACE_OFFSET = 44; //странное число, высчиытвается разница между шириной налл стат эмпл.  и шириой графика
    public const int GRAPH_X_LINE_DEFAULT = 18;
    public const float LINE_LENGTH_PER_ONE = 15f;

    public Text workersText;
    public Text engineersText;
    public Text repairersText;

    public Color deficitTextColor;
    public Color proficitTextColor;
    public Color defaultTextColor;

    public Image graphLineWorkersMain;
    public Image graphLineWorkersAdd;
    public Image graphLineEngineersMain;
    public Image graphLineEngineersAdd;
    public Image graphLineRepairersMain;

    public Text graphWorkersMainText;
    public Text graphWorkersAddText;
    public Text graphEngineersMainText;
    public Text graphEngineersAddText;
    public Text graphRepairersMainText;

    public Image emplGraphBackgroundImage;
    protected bool constIsCalculated;

    public override void UpdateInfo()
    {
        base.UpdateInfo();

        int workerCount = Singleton.Instance.hrManager.CalcAllEmpl(true, ManState.ManType.Worker);
        int workerNeed = Singleton.Instance.hrManager.CalcNeedWorkers();
        int engineeCount = Singleton.Instance.hrManager.CalcAllEmpl(true, ManState.ManType.Engineer);
        int engineerNeed = Singleton.Instance.hrManager.CalcNeedEngineers();
        int repairerCount = Singleton.Instance.hrManager.CalcAllEmpl(true, ManState.ManType.Repairer);

        // When count differs from need, the text becomes count, then one of two translated labels
        // chosen by which side is larger, then the difference; e.g. 7 workers for a need of 10
        // shows 7, the shortfall label and 3, in deficitTextColor.
        if (workerCount == workerNeed)
        {
            workersText.text = workerCount.ToString("0");
            workersText.color = defaultTextColor;
        }
        else
        {
            workersText.text = string.Format("{0} ({1} {2})",
                workerCount.ToString("0"),
                (workerCount > workerNeed) ? LangManager.Translate("LBLY0658") : LangManager.Translate("LBLY0657"),
                (workerCount > workerNeed) ? (workerCount - workerNeed).ToString("0") : (workerNeed - workerCount).ToString("0")
                );
            workersText.color = (workerCount > workerNeed) ? proficitTextColor : deficitTextColor;
        }

        if (engineeCount == engineerNeed)
        {
            engineersText.text = engineeCount.ToString("0");
            engineersText.color = defaultTextColor;
        }
        else
        {
            engineersText.text = string.Format("{0} ({1} {2})",
                engineeCount.ToString("0"),
                (engineeCount > engineerNeed) ? LangManager.Translate("LBLY0658") : LangManager.Translate("LBLY0657"),
                (engineeCount > engineerNeed) ? (engineeCount - engineerNeed).ToString("0") : (engineerNeed - engineeCount).ToString("0")
                );
            engineersText.color = (engineeCount > engineerNeed) ? proficitTextColor : deficitTextColor;
        }

        repairersText.text = string.Format(repairerCount.ToString("0"));
        InitGraph(workerCount, workerNeed, engineeCount, engineerNeed, repairerCount);
    }

    /// <summary>
    /// Sets the widths of the main bar (current count) and the extra bar (gap to need). Total steps
    /// are count plus gap. Below graphXLineDefault each step is lineLengthPerOne wide; otherwise
    /// both bars are scaled to share graphXLineDefault steps. With 15 and 18: 5 of a need of 8
    /// gives 75 and 45; 30 of a need of 20 gives 40 steps, so 0.75 and 0.25 of 270, i.e. 202.5 and
    /// 67.5.
    /// </summary>
    protected void InitGraphLine(int _emplsAll, int _emplsNeed, Image _imageLineMain, Image _imageLineAdd)
    {
        int emplNeedCountFromAllLine = _emplsAll;//показывает необходимую длину графика без учета доп.платных эмп.
        int emplDiffCount = (_emplsNeed > _emplsAll) ? (_emplsNeed - _emplsAll) : (_emplsAll - _emplsNeed);
        bool additionLineDeficit = (_emplsNeed > _emplsAll);
        if (_emplsAll != _emplsNeed)
        {
            emplNeedCountFromAllLine = _emplsAll + emplDiffCount;
        }

        //иниц. дефолтными значениями
        float xLineMain = lineLengthPerOne;
        float xLineAdd = (_emplsAll == _emplsNeed) ? 0 : lineLengthPerOne;

        // e.g. 100 employees for a need of 101 makes the extra bar 270/101, about 2.7, which is
        // under one step. The extra bar is then forced to one step and the main bar to 17 steps,
        // so the total stays at 270.
        if (emplNeedCountFromAllLine >= graphXLineDefault)//если реальная длина будет больше, преелов, то масштабируем
        {
            float kMain = 0;
            if (_emplsAll > 0)
            {
                kMain = (float)_emplsAll / emplNeedCountFromAllLine;
            }
            float kAdd = 0;
            if (emplDiffCount > 0)
            {
                kAdd = (float)emplDiffCount / emplNeedCountFromAllLine;
            }

            xLineMain = kMain * graphXLineDefault * lineLengthPerOne;
            xLineAdd = kAdd * graphXLineDefault * lineLengthPerOne;
            if (xLineAdd < lineLengthPerOne && _emplsNeed != _emplsAll)//если этот также не проходит по г-ри, то проставляем вручную
            {
                xLineAdd = lineLengthPerOne;
                xLineMain = (graphXLineDefault - 1) * lineLengthPerOne;
            }
            else if (xLineMain < lineLengthPerOne)
            {
                xLineMain = lineLengthPerOne;
                xLineAdd = (graphXLineDefault - 1) * lineLengthPerOne;
            }
        }
        else
        {
            // An empty main bar still gets one step so it stays visible; the extra bar is zero
            // when count equals need.
            xLineMain = (_emplsAll == 0) ? lineLengthPerOne : lineLengthPerOne * _emplsAll;
            xLineAdd = lineLengthPerOne * emplDiffCount;
        }

        SetGraphLineSizeDelta(xLineMain, _imageLineMain, xLineAdd, _imageLineAdd);
        // The extra bar takes the deficit colour when need exceeds count, and the proficit colour
        // otherwise, even when it is zero-width.
        _imageLineAdd.color = (additionLineDeficit) ? deficitTextColor : proficitTextColor;
    }

    protected void InitGraph(int _workersAll, int _workersNeed, int _engineersAll, int _engineersNeed, int _repairesAll)
    {
        // e.g. a background 314 wide gives (314 - 44) / 15 = 18 steps, truncated to int. Without
        // the background image the serialized value is kept.
        if (!constIsCalculated)//чтобы один раз расчитать длину и ширину. после 1 рассчета размер не меняется
        {
            if (emplGraphBackgroundImage)
            {
                RectTransform rt = emplGraphBackgroundImage.gameObject.GetComponent<RectTransform>();
                graphXLineDefault = (int)((rt.rect.size.x - GRAPH_SPACE_OFFSET) / lineLengthPerOne);
            }
        }

        // рабочие
        InitGraphLine(_workersAll, _workersNeed, graphLineWorkersMain, graphLineWorkersAdd);

        //инженерекр
        InitGraphLine(_engineersAll, _engineersNeed, graphLineEngineersMain, graphLineEngineersAdd);

        //ремонтники
        int countLine = (_repairesAll > graphXLineDefault) ? graphXLineDefault : _repairesAll;//показывает необходимую длину графика без учета доп.платных эмп.
        // Repairers have no need figure, so the bar is count steps, clamped to between 1 and
        // graphXLineDefault.
        if (countLine == 0)
        {
            countLine = 1;
        }
        float xLineMain = countLine * lineLengthPerOne;
        SetGraphLineSizeDelta(xLineMain, graphLineRepairersMain);

        //графики
        graphWorkersMainText.text = _workersAll.ToString("0");
        graphEngineersMainText.text = _engineersAll.ToString("0");
        graphRepairersMainText.text = _repairesAll.ToString("0");

        // The label shows count minus need, so a surplus is positive and a shortfall negative; it
        // is hidden when zero.
        int diffWorkerVal = (_workersNeed - _workersAll) * (-1);
        graphWorkersAddText.gameObject.SetActive(diffWorkerVal != 0);
        graphWorkersAddText.text = diffWorkerVal.ToString("0");

        int diffEngineersVal = (_engineersNeed - _engineersAll) * (-1);
        graphEngineersAddText.gameObject.SetActive(diffEngineersVal != 0);
        graphEngineersAddText.text = diffEngineersVal.ToString("0");
    }

    /// <summary>
    /// Only the width changes; each image keeps its current height. The extra image is optional.
    /// </summary>
    protected void SetGraphLineSizeDelta(float _xMain, Image _imageMain, float _xAdd = 0, Image _imageAdd = null)
    {
        Vector2 sizeDeltaMain = new Vector2(_xMain, _imageMain.rectTransform.sizeDelta.y);
        _imageMain.rectTransform.sizeDelta = sizeDeltaMain;

        if (_imageAdd)
        {
            Vector2 sizeDeltaAdd = new Vector2(_xAdd, _imageAdd.rectTransform.sizeDelta.y);
            _imageAdd.rectTransform.sizeDelta = sizeDeltaAdd;
        }
    }

    /// <summary>
    /// UpdateInfo runs before the flag is set, so the step count is taken from the background on
    /// this first pass and kept afterwards.
    /// </summary>
    protected void Start()
    {
        UpdateInfo();
        constIsCalculated = true;
    }
}
