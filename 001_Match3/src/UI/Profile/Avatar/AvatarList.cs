/*
 * Builds the avatar picker from the config list. The first entry uses the Facebook-aware view and
 * the rest use the plain view. The chosen avatar ID is kept in Selected as toggles are picked.
 */
using Weldavo.Core.Extensions;
using UI.Profile.Avatar;
using UnityEngine;
using UnityEngine.UI;
using Weldavo.Core;

namespace UI.Profile.Avatar
{
    public class AvatarList : ToggleListView<AvatarView>
    {
        public AvatarConfig Config;
        
        public ToggleGroup ToggleGroup;

        [SerializeField]
        public AvatarView AvatarView;
        [SerializeField]
        public AvatarViewFB AvatarViewFB;

        public string Selected { get; private set; }

        public void Initialize(string avatarID, bool facebook)
        {
            // Facebook profiles always start on entry 0. Otherwise an empty ID falls back to entry
            // 1; e.g. facebook false with avatarID "" selects Config.Avatars[1].AvatarID.
            Selected = facebook ? Config.Avatars[0].AvatarID : string.IsNullOrEmpty(avatarID) ? Config.Avatars[1].AvatarID : avatarID;

            Set(Config.Avatars, GetRenderer, (model, index, view) =>
            {
                view.Initialize(model);
                // The initial state is set without going through the toggle's change event;
                // OnSelect later keeps Selected in step with the picks.
                view.SetValue(Selected.Equals(model.AvatarID));
                view.Toggle.Component.SetToggleGroup(ToggleGroup);
                view.OnSelect += avatar =>
                {
                    Debug.Log($"profile: avatar selected - {avatar.AvatarID}");
                    Selected = avatar.AvatarID;
                };
            });
        }

        private AvatarView GetRenderer(object model)
        {
            // IndexOf matches the model against the config entries, so only the first entry gets
            // the Facebook view.
            return Config.Avatars.IndexOf(model as Avatar) == 0 ? AvatarViewFB : AvatarView;
        }
    }
}
