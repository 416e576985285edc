/*
 * Shows a charging mechanism's color and progress as text, and shows or hides an object to mark
 * whether it is selected.
 */
using UnityEngine;

namespace Match3 {
public class MechanismLinker : MonoBehaviour {

	[SerializeField] private TextMesh _chargState;
	[SerializeField] private GameObject _isActivated;

	public void Actualize(ChargingMechanism mechanism)
	{
		_chargState.text = mechanism.Color + " : " + mechanism.CurrentValue + "/" + mechanism.NeedValue;
		_isActivated.gameObject.SetActive(mechanism.IsSelected);
	}
}
}
