/*
 * Manifest entry subclass that adds nothing and behaves exactly like ManifestEntry.
 */
using UnityEngine;

namespace Welrafen.MCMU.Managers.Manifest.Entries
{
	public class MockEntry : ManifestEntry
	{
	}
}
