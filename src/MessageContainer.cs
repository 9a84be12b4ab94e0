/*
 * Holds a MessageType string next to one property per message class, so one object can carry any
 * message kind; nothing here ties the string to the filled slot.
 */
namespace AvatarHop
{
    public class MessageContainer
    {

        public string MessageType { get; set; }
        public UserResultMessage User { get; set; }
        public IntroMessage Intro { get; set; }
        public UserCountMessage UserCount { get; set; }
        public ScoreResultMessage Scores { get; set; }
        public UsePowerUpMessage PowerUp { get; set; }
        public UsernameErrorMessage UserNameError { get; set; }
        public LeaderBoardMessage LeaderBoardMessage { get; set; }

    }
}
