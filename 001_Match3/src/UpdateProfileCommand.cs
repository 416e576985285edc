/*
 * Updates the player's avatar, nickname and Facebook flag, changing only the values supplied. It
 * refreshes the tournament leaderboard profile when both avatar and nickname are given.
 */
using Welrafen.MCMU.PP;
using LoadableContent.Tournament;

    public class UpdateProfileCommand : CommandBase
    {
        private readonly GameSession _gameSession;
        private readonly string _avatarID;
        private readonly string _nickname;
        private readonly bool? _facebook;

        /// <summary>
        /// Facebook-only update: avatar and nickname stay null, so those fields and the tournament
        /// refresh are skipped.
        /// </summary>
        public UpdateProfileCommand(GameSession gameSession, bool facebook)
        {
            _gameSession = gameSession;
            _facebook = facebook;
        }

        public UpdateProfileCommand(GameSession gameSession, string avatarID, string nickname, bool? facebook = null)
        {
            _gameSession = gameSession;
            _avatarID = avatarID;
            _nickname = nickname;
            _facebook = facebook;
        }

        public override void Execute(GameSession gameSession)
        {
            if (!string.IsNullOrEmpty(_avatarID))
            {
                gameSession.PlayerProgress.Profile.AvatarID = _avatarID;
            }

            if (!string.IsNullOrEmpty(_nickname))
            {
                gameSession.PlayerProgress.Profile.Nickname = _nickname;
            }

            // A null flag leaves the stored Facebook value unchanged; the optional parameter of
            // the second constructor defaults to null.
            if (_facebook.HasValue)
            {
                gameSession.PlayerProgress.Profile.Facebook = _facebook.Value;
            }


            if (!string.IsNullOrEmpty(_nickname) && !string.IsNullOrEmpty(_avatarID))
            {
                // Uses the session captured at construction; nothing happens if there is no
                // tournament model or no leaderboard data.
                var tournamentModel = _gameSession.ContentManager.GetModel<TournamentModel>();
                if (tournamentModel?.LeaderBoardData != null)
                {
                    tournamentModel.UpdateProfile(tournamentModel.LeaderBoardData);
                }
            }
        }
        public override string Serialize()
        {
            // The Facebook flag is not included in this output.
            return $"CommandName: {this.GetType()} , AvatarID: {this._avatarID}, Nickname: {this._nickname}";
        }
    }
