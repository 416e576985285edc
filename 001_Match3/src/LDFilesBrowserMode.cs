/*
 * Files browser modes: Save is 0 and the default, Load is 1.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;


public enum LDFilesBrowserMode
{
	Save,
	Load
}
