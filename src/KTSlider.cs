using UnityEngine;

/// <summary>
/// The stamina bar: Init fills it with the round's seconds, the clock and bites drain it, a kill
/// refills it, and running out raises SliderEmpty once.
/// </summary>
public class KTSlider : MonoBehaviour {
	public delegate void KTSliderDelegate();
	public event KTSliderDelegate SliderEmpty;

	public UISprite fillSprite;

	private float maxValue;
	private float currentValue;

	public void Init(float seconds) {
		maxValue = seconds;
		Refill();
	}

	public void UpdateSlider() {
		UpdateSliderValue(Time.deltaTime);
	}

	public void UpdateSliderValue(float units) {
		if (currentValue <= 0) {
			return;
		}
		currentValue = Mathf.Max(currentValue - units, 0);
		fillSprite.fillAmount = currentValue / maxValue;
		if (currentValue <= 0 && SliderEmpty != null) {
			SliderEmpty();
		}
	}

	public void Refill() {
		currentValue = maxValue;
		fillSprite.fillAmount = 1;
	}

	public float Value {
		get { return currentValue; }
	}

	public float MaxValue {
		get { return maxValue; }
	}
}
