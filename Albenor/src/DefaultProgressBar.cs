/*
 * Progress bar that writes a message, slider value and percentage into optional NGUI widgets,
 * doing nothing for any widget left unassigned.
 */
using System;
using UnityEngine;

public class DefaultProgressBar : MonoBehaviour, IProgressBar
{
	public UILabel LabelMessage;
	public UISlider Slider;
	public UILabel LabelProgress;

	public virtual string Tip
	{
		get
		{
			if (LabelMessage == null)
			{
				return null;
			}
			return LabelMessage.text;
		}
		set
		{
			if (LabelMessage == null)
			{
				return;
			}
			LabelMessage.text = value;
		}
	}

	public virtual bool ShowProgress
	{
		get
		{
			if (Slider != null)
			{
				return Slider.gameObject.activeSelf;
			}
			return false;
		}
		set
		{
			if (Slider != null)
			{
				Slider.gameObject.SetActive(value);
			}
		}
	}

	/// <summary>
	/// Values outside 0 to 1 are ignored. Convert.ToInt32 rounds half to even, so 0.456 shows "46%"
	/// and 0.125 shows "12%".
	/// </summary>
	public virtual void UpdateProgress(float progress)
	{
		if (Slider == null || LabelProgress == null)
		{
			return;
		}
		if (progress < 0f || progress > 1f)
		{
			return;
		}
		Slider.value = progress;
		LabelProgress.text = System.Convert.ToInt32(progress * 100f) + "%";
	}
}
