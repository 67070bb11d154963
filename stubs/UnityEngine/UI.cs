// Stand-in for Unity's UI and scene management (not the real UnityEngine.UI): Text and RawImage
// keep their text and the alpha they were last told to fade to; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        /// <summary>The alpha the last CrossFadeAlpha fades to.</summary>
        public float alpha { get; private set; } = 1;

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { this.alpha = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only here so that the scripts' using of this namespace compiles.</summary>
    public static class SceneManager { }
}
