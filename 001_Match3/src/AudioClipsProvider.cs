/*
 * Resolves audio clips from string keys and caches them, so later requests for the same key return
 * the cached clip at once. GetAudioClip tries the cache first, then a fixed set of music keys
 * served by the MusicAudioClipsProvider singleton, then keys listed in SoundsPathes loaded through
 * ResourcesProxy, and finally loads any other key asynchronously through Addressables. Results
 * reach the caller only through the callback, which may run before GetAudioClip returns or later.
 * TryAddClip lets other code put clips into the same cache without replacing entries already
 * there.
 */
using System.Collections.Generic;

using Weldavo.Core;
using Weldavo.Core.Collections;
using Weldavo.Core.Singleton;

using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class AudioClipsProvider
{
	/// <summary>
	/// Holds only non-null clips, so a key whose lookup failed is looked up again on the next
	/// request.
	/// </summary>
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Maps sound keys to paths under "Sounds/"; a key and its file name can differ, e.g. "open_ui"
	/// loads "Sounds/open_win". The dictionary is static and public, so a change to it reaches
	/// every instance.
	/// </summary>
	public static Dictionary<string, string> SoundsPathes = new Dictionary<string, string>
	{
		{ "match_1", "Match3/match_1" },
		{ "match_2", "Match3/match_2" },
		{ "match_3", "Match3/match_3" },
		{ "match_4", "Match3/match_4" },
		{ "match_5", "Match3/match_5" },
		{ "shuffle", "Match3/shuffle" },
		{ "mismatch", "Match3/mismatch" },
		{ "block", "Match3/Remove/block" },
		{ "chocolate", "Match3/Remove/chocolate" },
		{ "honey", "Match3/Remove/honey" },
		{ "ice_stamp", "Match3/Remove/ice_stamp" },
		{ "liquorice", "Match3/Remove/liquorice" },
		{ "remove_gum", "Match3/Remove/remove_gum" },
		{ "wall", "Match3/Remove/wall" },

		{ "cracker", "Match3/Remove/cracker" },

		{ "diamond_appear", "Match3/Bonus/diamond_appear" },
		{ "diamond_launch", "Match3/Bonus/diamond_launch" },
		{ "lollipop_launch", "Match3/Bonus/lollipop_launch" },
		{ "rainbow", "Match3/Bonus/rainbow" },
		{ "striped_appear", "Match3/Bonus/striped_appear" },
		{ "striped_launch", "Match3/Bonus/striped_launch" },
		{ "super_lollipop", "Match3/Bonus/super_lollipop" },
		{ "spoon", "Match3/Tricks/spoon" },
		{ "penguin_falls", "Match3/Penguin/penguin_falls" },
		{ "penguin_gather", "Match3/Penguin/penguin_gather" },
		{ "loss_buy_moves", "Match3/Defeat/loss_buy_moves" },
		{ "loss_defeat", "Match3/Defeat/loss_defeat" },

		{ "loss_timer", "Match3/Defeat/loss_timer" },

		{ "box_fly_out", "Match3/box_fly_out" },
		{ "mechanic_bubble_gum_01", "Match3/Fire_fly/mechanic_bubble_gum_01" },
		{ "mechanic_bubble_gum_02", "Match3/Fire_fly/mechanic_bubble_gum_02" },
		{ "bee", "Match3/bee" },
		{ "fly_progress_bar_match_item", "Match3/Progress_bar/fly_progress_bar_match_item" },
		{ "item_to_target_0", "Match3/Progress_bar/item_to_target_0" },
		{ "item_to_target_1", "Match3/Progress_bar/item_to_target_1" },
		{ "item_to_target_2", "Match3/Progress_bar/item_to_target_2" },
		{ "item_to_target_fly", "Match3/Progress_bar/item_to_target_fly" },
		{ "target_complete", "Match3/Progress_bar/target_complete" },
		{ "win", "Match3/win" },
		{ "item_drop", "Match3/item_drop" },
		{ "item_drop_2", "Match3/item_drop_2" },

		{ "char_yellow_voice_1", "Town/character/char_yellow_voice_1" },
		{ "char_yellow_voice_2", "Town/character/char_yellow_voice_2" },
		{ "char_blue_voice_1", "Town/character/char_blue_voice_1" },
		{ "char_blue_voice_2", "Town/character/char_blue_voice_2" },
		{ "click_house", "Town/click_house" },
		{ "click_sleep_house", "Town/click_sleep_house" },
		{ "button_click", "button_click" },
		{ "close", "close" },
		{ "open_ui", "open_win" },
		{ "dialogue_show", "app_bubble" },
		{ "goals_win", "Match3/goals_win" },
		{ "hide_panel", "hide_panel" },
		{ "cheers1_creamtastic", "Match3/Wow_messages/cheers1_creamtastic" },
		{ "cheers2_yumyum", "Match3/Wow_messages/cheers2_yumyum" },
		{ "cheers3_omnomnom", "Match3/Wow_messages/cheers3_omnomnom" },
		{ "cheers4_sweetilicious", "Match3/Wow_messages/cheers4_sweetilicious" },
		{ "reward_chest_open", "Town/RewardChest/reward_chest_open" },
		{ "reward_fly_start", "Town/RewardChest/reward_fly_start" },
		{ "reward_single_appear", "Town/RewardChest/reward_single_appear" },
		{ "fortune_wheel_new_sector", "Town/FortuneWheel/fortune_wheel_new_sector" },
		{ "fortune_wheel_jackpot", "Town/FortuneWheel/fortune_wheel_jackpot" },
		{ "dialogues_next", "Town/dialogues_next" },
		{ "booster_appears_1", "Match3/StartBoosters/booster_appears_1" },
		{ "booster_appears_2", "Match3/StartBoosters/booster_appears_2" },
		{ "booster_appears_3", "Match3/StartBoosters/booster_appears_3" },
		{ "booster_appears_4", "Match3/StartBoosters/booster_appears_4" },
		{ "booster_appears_5", "Match3/StartBoosters/booster_appears_5" },
		{ "select_level_chest", "Town/RewardChest/select_level_chest" },
	};

	/// <summary>
	/// A null callback still loads and caches the clip. A key missing from every source ends with
	/// the callback receiving null.
	/// </summary>
	public void GetAudioClip(string key, System.Action<AudioClip> callback = null)
	{
		// AudioClip is a Unity object, so a destroyed cached clip compares equal to null here and
		// is loaded again instead of being returned.
		if (clips.ContainsKey(key) && clips[key] != null)
		{
			callback?.Invoke(clips[key]);
			return;
		}

		AudioClip result;
		// These music keys come from fields of the MusicAudioClipsProvider singleton rather than
		// from a path.
		switch (key)
		{
			case "town":

				result = SOSingleton<MusicAudioClipsProvider>.I.GameTheme;
				break;
			case "match3back":
				result = SOSingleton<MusicAudioClipsProvider>.I.MainTheme;
				break;
			case "music_dialogues":
				result = SOSingleton<MusicAudioClipsProvider>.I.DialoguesTheme;
				break;
			case "music_comics_initial_1":
				result = SOSingleton<MusicAudioClipsProvider>.I.InitialComics1;
				break;
			case "music_comics_initial_2":
				result = SOSingleton<MusicAudioClipsProvider>.I.InitialComics2;
				break;
			case "music_comics_initial_3":
				result = SOSingleton<MusicAudioClipsProvider>.I.InitialComics3;
				break;
			default:

				// For example "block" loads "Sounds/Match3/Remove/block".
				if (SoundsPathes.TryGetValue(key, out string path))
				{
					result = ResourcesProxy.Load<AudioClip>("Sounds/" + path);
				}
				else
				{
					// Any key not found above is used as an Addressables address. The callback
					// then runs when the load completes, after GetAudioClip has already returned,
					// and gets null if nothing was loaded.
					Addressables.LoadAssetAsync<AudioClip>(key).Completed +=
						handle =>
						{
							if (handle.Result != null)
							{
								clips[key] = handle.Result;
							}

							callback?.Invoke(handle.Result);
						};

					// Returning here stops the code below from calling the callback a second time
					// before the asynchronous load has finished.
					return;
				}
				break;
		}

		// A null result is passed to the callback but not cached, so the next request tries to
		// load it again.
		if (result != null)
		{
			clips[key] = result;
		}

		callback?.Invoke(result);
	}

	/// <summary>
	/// A key already in the cache keeps its clip, even one that has since been destroyed, and a
	/// null clip is ignored.
	/// </summary>
	public void TryAddClip(string key, AudioClip clip)
	{
		if (clip != null && !clips.ContainsKey(key))
		{
			clips.Add(key, clip);
		}
	}
}
