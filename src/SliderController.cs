/*
 * Shows a slider's value against its maximum and lets buttons step the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderController : MonoBehaviour
{
    public Slider slider;
    public Text sliderText;
    public Button minusButton;
    public Button plusButton;

    public void ValueChanged()
    {
        // Example: a value of 3 with a maximum of 10 shows "3/10".
        this.sliderText.text = string.Format("{0}/{1}", this.slider.value, this.slider.maxValue);
    }

    public void SliderButtonDown(int _parm)
    {
        // Steps by _parm, and a negative _parm steps down. Slider clamps the value to its range.
        this.slider.value += (float) _parm;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
