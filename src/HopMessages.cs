/*
 * Plain data classes for messages, with no behaviour. Every type but Score inherits a MSG_TYPE
 * string and a security string from the abstract base. Incoming kinds carry user details, counts,
 * power-ups and lists of Score rows. Those in the senders region carry a highscore, a power-up
 * type or a username.
 */
using System;
using System.Collections.Generic;

namespace AvatarHop
{
    public abstract class HopMessage
    {
        public string MSG_TYPE { get; set; }
        public string security { get; set; }
    }

    public class UserResultMessage:HopMessage
    {
        public UserDetails user { get; set; }
    }

    /// <summary>
    /// Deriving from HopMessage gives these details their own MSG_TYPE and security members, even
    /// when nested inside UserResultMessage.user.
    /// </summary>
    public class UserDetails : HopMessage
    {

        public int highscore { get; set; }
        public int scare_powerups { get; set; }
        public int invert_controls_powerups { get; set; }
        public int rank { get; set; }
        public int daily_rank { get; set; }
        public int slow_down_powerups { get; set; }
        public int daily_highscore { get; set; }

        public string guid { get; set; }
        public string username { get; set; }
    }

    public class IntroMessage : HopMessage
    {
        public int security_number { get; set; }
    }

    public class UserCountMessage:HopMessage
    {
        public int count { get; set; }
    }


    public class UsePowerUpMessage : HopMessage
    {
        public int type { get; set; }
        public String username { get; set; }
    }

    public class ScoreResultMessage : HopMessage
    {
        /// <summary>
        /// Public fields rather than properties, as in LeaderBoardMessage.
        /// </summary>
        public List<Score> users;
    }

    public class LeaderBoardMessage : HopMessage
    {
        public List<Score> leaderboard;
        public List<Score> daily;

        public List<Score> time_attack_leaderboard;
        public List<Score> time_attack_daily;
    }

    /// <summary>
    /// Not a HopMessage, so a row has no MSG_TYPE or security.
    /// </summary>
    public class Score
    {
        public int score { get; set; }
        public int rank { get; set; }
        public String username { get; set; }
    }

    #region Message Senders

    public class SubmitHighScoreMessage : HopMessage
    {
        public int highscore { get; set; }
    }

    public class SubmitUsePowerupMessage : HopMessage
    {
        public int type { get; set; }
    }

    public class SetUsernameMessage : HopMessage
    {
        public String username { get; set; }
    }

    public class UsernameErrorMessage : HopMessage
    {
        public String error { get; set; }
        public String username { get; set; }
    }

    #endregion
}
