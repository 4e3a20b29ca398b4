// Stand-in of the Unity Channel store service (UnityEngine.Store): no store account on this device, so a login always fails (not signed in).
namespace UnityEngine.Store
{
    public static class StoreService
    {
        public static void Login(ILoginListener listener)
        {
            listener.OnLoginFailed("Not signed in: no store account is available on this device.");
        }
    }
}
