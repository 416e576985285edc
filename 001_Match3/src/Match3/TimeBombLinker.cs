/*
 * Displays the countdown value and turns on the alarm blink at three or below.
 */
using UnityEngine;

namespace Match3 {
public class TimeBombLinker:MonoBehaviour
{
	public TextMesh Text;
	public GameObject TimerAlarmBlink;

	public void SetValue(int value)
	{
		Text.text = value.ToString();
		TimerAlarmBlink.SetActive(value <= 3);
	}
}
}
