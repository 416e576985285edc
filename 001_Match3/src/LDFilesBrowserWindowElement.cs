/*
 * Browser list row that only sets its label text.
 */
using TMPro;
using UnityEngine;

public class LDFilesBrowserWindowElement : MonoBehaviour
{
	[SerializeField]
	private TextMeshProUGUI label;

	public void Init(string text)
	{
		label.text = text;
	}
}
