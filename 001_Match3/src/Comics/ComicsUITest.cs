/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using UI;
using UnityEngine;

namespace Comics
{
	public class ComicsUITest : MonoBehaviour
	{
	}
}
