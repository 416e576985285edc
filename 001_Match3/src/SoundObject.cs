/*
 * MonoBehaviour base that gives subclasses an AudioSource field.
 */
using UnityEngine;

public class SoundObject : MonoBehaviour
{
	protected AudioSource ams;
}
