// Stand-in of the Unity Channel store service (UnityEngine.Store): the signed-in store user.
namespace UnityEngine.Store
{
    public class UserInfo
    {
        public UserInfo(string channel, string userId)
        {
            this.channel = channel;
            this.userId = userId;
        }

        public string channel { get; private set; }

        public string userId { get; private set; }
    }
}
