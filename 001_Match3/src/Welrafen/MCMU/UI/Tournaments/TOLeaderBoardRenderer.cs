using System;
using Weldavo.Core.Common;
using Welrafen.MCMU.Managers.OfferManager;
using LoadableContent.TournamentsGD;
using TMPro;
using UI;
using UI.Profile.Avatar;
using UnityEngine;
using UnityEngine.UI;

namespace Welrafen.MCMU.UI.Tournaments
{
    public class TOLeaderBoardRenderer : UIElement
    {
        /// <summary>
        /// Editor-assigned references, protected so TOOwnLeaderboardRenderer can reuse them, for
        /// example setting _username.
        /// </summary>
        [SerializeField]
        protected TextMeshProUGUI      _username;
        [SerializeField]
        protected TextMeshProUGUI      _positionLabel;
        [SerializeField]
        protected ImageView            _positions;
        [SerializeField]
        protected AvatarLoader         _avatarLoader;
        [SerializeField]
        protected Image                _avatarSprite;

        [SerializeField]
        protected ImageView      _prizes;
        
        [SerializeField]
        protected ImageAndTextView _toTypeIcon_Bonuses;
        [SerializeField]
        protected ImageAndTextView _toTypeIcon_Color;
        
        [SerializeField] protected AvatarConfig _config;
        
        
        [SerializeField]
        protected TextMeshProUGUI _points;

        /// <summary>
        /// The data passed to the last Initialize call, null before then. The popup reads Place
        /// from it to find the chest's rewards.
        /// </summary>
        public LeaderBoardItemData _data { get; private set; }
        
        /// <summary>
        /// Assigned by the popup; invoked with this row so the listener knows which row's chest was
        /// clicked.
        /// </summary>
        public Action<TOLeaderBoardRenderer> OnChestClick;
        
        public void Initialize(LeaderBoardItemData data,TOModel model)
        {
            _data = data;
            
            if ( !String.IsNullOrEmpty( data.PhotoURL ) )
            {
                if ( data.PhotoURL.StartsWith ( "image://" ) )
                {
                    _avatarLoader.gameObject.SetActive( false );
                    _avatarSprite.gameObject.SetActive(true);
                    _avatarSprite.sprite = _config.GetAvatar ( CommonUtils.Split ( data.PhotoURL , "://" )[1] ).Sprite;
                }
                else
                {
                    _avatarSprite.gameObject.SetActive( false );
                    _avatarLoader.gameObject.SetActive(true);
                    _avatarLoader.LoadAvatarPicture(null,data.PhotoURL,false);
                }
            }
            else
            {
                // An empty URL shows the loader without calling LoadAvatarPicture, so it keeps
                // whatever it last displayed.
                _avatarLoader.gameObject.SetActive( true );
                _avatarSprite.gameObject.SetActive( false );
            }
            
            
            _username.text = data.Name;
            SetPosition(data.Place);
            SetScore(data.Score);
            
            // Only Bonuses uses the bonus icon; every other tournament type shows the color icon.
            // Both icons get the same TOHelper icon id.
            if ( model.TournamentType == TournamentTypes.Bonuses )
            {
                _toTypeIcon_Bonuses.SetImageFromAtlas(TOHelper.GetUIIconId(model));
                _toTypeIcon_Bonuses.gameObject.SetActive(true);
                _toTypeIcon_Color.gameObject.SetActive(false);
            }
            else
            {
                _toTypeIcon_Color.SetImageFromAtlas(TOHelper.GetUIIconId(model));
                _toTypeIcon_Bonuses.gameObject.SetActive(false);
                _toTypeIcon_Color.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Gift and NONE clear the image. Other values use the enum member name, for example Gold
        /// becomes "prize_Gold".
        /// </summary>
        public void ShowRewardIcon(TournamentRewardTypes type)
        {
            if ( type == TournamentRewardTypes.Gift || type == TournamentRewardTypes.NONE)
            {
                _prizes.SetImage(null);
                return;
            }
                    
            var iconID = $"prize_{type.ToString()}";
            
            _prizes.SetImageFromAtlas(iconID);
        }
        
        /// <summary>
        /// Takes a float because the popup passes interpolated scores during its animations; "F0"
        /// rounds to a whole number, for example 1234.6 shows "1235".
        /// </summary>
        public void SetScore(float score)
        {
            _points.text = score.ToString("F0");
        }

        /// <summary>
        /// Places 1 to 3 show "position_1" to "position_3". Any value up to 3 takes the icon
        /// branch, and larger places clear the image.
        /// </summary>
        public void SetPosition(int pos)
        {
            _positionLabel.text = pos.ToString();

            if (pos <= 3)
            {
                var iconID = $"position_{pos}";
                _positions.SetImageFromAtlas(iconID);
            }
            else
            {
                _positions.SetImage(null);
            }
        }

        [UICallback]
        public void HandleChestClick()
        {
            OnChestClick.CallSafe(this);
        }
        
        /// <summary>
        /// The tooltip is positioned at this world position and compares clicked objects with the
        /// chest's GameObject.
        /// </summary>
        public Vector3 GetChestPosition() => _prizes.transform.position;
        public GameObject GetChestGO() => _prizes.gameObject;
    }
}
