// Stand-in for the WelbeVel package: a scene singleton, a cross-promotion panel and a rate prompt.
// The panel and the prompt only log and count each showing. A plain replacement; not its code.
using UnityEngine;

namespace WelbeVel.Common
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour, new()
    {
        /// <summary>The T in the scene, else a new one on its own object.</summary>
        public static T Instance => FindObjectOfType<T>() ?? new GameObject(typeof(T).Name).AddComponent<T>();
    }
}

namespace WelbeVel.MoreGames
{
    public class MoreGamesManager : Common.Singleton<MoreGamesManager>
    {
        public int Shown;
        public void Show() { Shown++; Debug.Log("More games panel shown"); }
    }
}

namespace WelbeVel.Rateme
{
    public class RatemeHandler : Common.Singleton<RatemeHandler>
    {
        public int Shown;
        public void SecureShowNow() { Shown++; Debug.Log("Rate prompt shown"); }
    }
}
