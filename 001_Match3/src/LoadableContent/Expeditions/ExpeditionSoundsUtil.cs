/*
 * Builds template-specific sound asset paths and raises PlaySound events for an expedition's
 * window opening, window closing and button clicks.
 */
using Events.UIEvents;

namespace LoadableContent.Expeditions
{
	public class ExpeditionSoundsUtil
	{
		public static string SoundKeyBase(string expeditionTemplateId, ExpeditionsSound sound)
		{
			// The enum member's name becomes the file name, so window_open maps to
			// Assets/Events/Expedition/<template>/Sounds/window_open.wav.
			return $"Assets/Events/Expedition/{expeditionTemplateId}/Sounds/{sound.ToString()}.wav";
		}

		public static void PlayOpenSound(ExpeditionModel expeditionModel)
		{
			UIEventManager.OnEvent(new PlaySound(SoundKeyBase(expeditionModel.TemplateID, ExpeditionsSound.window_open)));
		}
		public static void PlayCloseSound(ExpeditionModel expeditionModel)
		{
			UIEventManager.OnEvent(new PlaySound(SoundKeyBase(expeditionModel.TemplateID, ExpeditionsSound.window_close)));
		}
		public static void PlayButtonSound(ExpeditionModel expeditionModel)
		{
			UIEventManager.OnEvent(new PlaySound(SoundKeyBase(expeditionModel.TemplateID, ExpeditionsSound.button_click)));
		}
	}
}
