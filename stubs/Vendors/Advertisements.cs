// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): there is no ad network here, so no
// ad is ever ready.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => false;
        public static void Show() => Debug.Log("Unity Ads: show");
    }
}
