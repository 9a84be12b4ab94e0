/*
 * An empty class: the constructor does nothing and there are no other members.
 */
namespace AvatarHop
{
    public class WebSocketManager
    {

        public WebSocketManager()
        {
        }
    }
}
