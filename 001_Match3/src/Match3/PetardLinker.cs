/*
 * Shows the jam child object only when initialized with isJam.
 */
using UnityEngine;

namespace Match3 {
public class PetardLinker : MonoBehaviour 
{
	public GameObject jam;
	public void Initialize(bool isJam)
	{
		jam.SetActive(isJam);
	}
}
}
