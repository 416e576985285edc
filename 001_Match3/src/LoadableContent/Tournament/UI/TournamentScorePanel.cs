/*
 * One leaderboard row showing avatar, name, place, score, place badge, chest icon and the
 * tournament's color or bonus icon; it reports chest clicks. The leaderboard popup fills rows
 * through the typed Initialize and also uses this class as the overlay player panel, which Attach
 * binds to a row via its PositionConstraint. SetPlace and SetScore only refresh labels and icons,
 * while Place and Score read the stored entry.
 */
using System;
using UI.Common.Avatars;
using AddressableAssets;
using Weldavo.Core.Common;
using Weldavo.Core.Resources;
using UI.Common.RewardModule;
using UnityEngine.U2D;
using Utils.LocaleData;
using UI.Core.Components;
using TMPro;
using Toggle = UnityEngine.UI.Toggle;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.UI.Extensions;
using UnityEngine.AddressableAssets.Components;

namespace LoadableContent.Tournament.UI
{
    public class TournamentScorePanel : MonoBehaviour, IListViewComponent
    {
        public Transform Wrapper;
        
        public ImageView ChestIcon;
        public ImageView PlaceIcon;
        
        public TextMeshProUGUI PlaceLabel;
        public TextMeshProUGUI ScoreLabel;

        public ImageAndTextView BonusView;
        public ImageAndTextView ColorView;
        
        public AvatarBehaviour AvatarBehaviour;
        public TextMeshProUGUI Username;

        public PositionConstraint Constraint;
        
        private TournamentModel _model;        
        private LeaderBoardItemData _data;

        /// <summary>
        /// Reads the entry data rather than the labels, so it keeps the value given to Initialize
        /// while a tween changes the labels.
        /// </summary>
        public int Place => _data.Place;
        public int Score => _data.Score;

        public Action<TournamentScorePanel> OnChestClick;

        public void Initialize(TournamentModel model, LeaderBoardItemData data, Action<TournamentScorePanel> onClick)
        {
            _model = model;
            _data = data;
            OnChestClick = onClick;
            
            AvatarBehaviour.Initialize(data.PhotoURL);
            Username.text = data.Name;
            
            SetPlace(data.Place);
            SetScore(data.Score);

            // Color mode shows only the color view and bonus mode only the bonus view; the icon
            // comes from TOHelper with false.
            switch (model.TournamentMode)
            {
                case TournamentType.Color:
                    ColorView.SetImageFromAtlas(TOHelper.GetUIIconId(model, false));
                    BonusView.gameObject.SetActive(false);
                    ColorView.gameObject.SetActive(true);
                    break;
                   
                case TournamentType.Bonus:
                    BonusView.SetImageFromAtlas(TOHelper.GetUIIconId(model, false));
                    BonusView.gameObject.SetActive(true);
                    ColorView.gameObject.SetActive(false);
                    break;
            }

            // Re-shows content that HideContent hid.
            Wrapper.gameObject.SetActive(true);
        }

        public void Attach(Transform source)
        {
            // The first call adds the source; later calls replace source 0 instead of adding more.
            if (Constraint.sourceCount == 0)
            {
                Constraint.AddSource(new ConstraintSource()
                {
                    sourceTransform = source,
                    weight = 1f
                });
                return;
            }

            Constraint.SetSource(0, new ConstraintSource()
            {
                sourceTransform = source,
                weight = 1f
            });
        }

        private void SetRewardIcon(int place)        {
            // With a model, the chest follows the reward config for the place, and nothing changes
            // when there is none. Without a model, a fixed mapping is used.
            if (_model != null)
            {
                RewardConfig reward = _model.GetRewardConfig(place);
                if (reward != null)
                {
                    ShowRewardIcon(reward.Type);
                }
            }
            else
            {
                ShowRewardIcon(GetRewardType(place));
            }

        }

        private static ChestType GetRewardType(int place)
        {
            // Places 1, 2 and 3 map to gold, silver and bronze; any other place, including 0 or a
            // negative one, is standard.
            switch (place)
            {
                case 1:
                    return ChestType.Gold;
                case 2:
                    return ChestType.Silver;
                case 3:
                    return ChestType.Bronze;
                default:
                    return ChestType.Standard;
            }
        }

        public void ShowRewardIcon(ChestType type)
        {
            // Gift and None clear the icon; other types load the atlas sprite named "prize_" plus
            // the enum name, e.g. prize_Gold.
            if (type == ChestType.Gift || type == ChestType.None)
            {
                ChestIcon.SetImage(null);
            }
            else
            {
                ChestIcon.SetImageFromAtlas(String.Format("prize_{0}", type.ToString()));
            }
        }

        public void SetPlace(int pos)
        {
            PlaceLabel.text = pos.ToString();
            
            // Places up to 3 get the badge named "position_N", e.g. position_2; higher places
            // clear it. The chest is then refreshed for the same place.
            if (pos <= 3)
            {
                PlaceIcon.SetImageFromAtlas(String.Format("position_{0}", pos));
            }
            else
            {
                PlaceIcon.SetImage(null);
            }
            
            SetRewardIcon(pos);
        }

        public void SetScore(int score)
        {
            ScoreLabel.text = $"{score:F0}";
        }

        public object AssetKey { get; set; }
        /// <summary>
        /// The list view's untyped initializer does nothing; spawned rows are filled through the
        /// typed overload.
        /// </summary>
        public void Initialize(object model)
        {
        }

        [UICallback]
        public void HandleChestClick()
        {
            OnChestClick?.CallSafe(this);
        }

        /// <summary>
        /// The leaderboard hides the player's row content this way so the overlay panel replaces
        /// it.
        /// </summary>
        public void HideContent()
        {
            Wrapper.gameObject.SetActive(false);
        }
    }
}
