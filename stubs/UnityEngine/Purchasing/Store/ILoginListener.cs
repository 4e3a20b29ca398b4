// Stand-in of the Unity Channel store service (UnityEngine.Store): what the game implements to hear about store service start-up and login.
namespace UnityEngine.Store
{
    public interface ILoginListener
    {
        void OnInitialized();

        void OnInitializeFailed(string message);

        void OnLogin(UserInfo userInfo);

        void OnLoginFailed(string message);
    }
}
