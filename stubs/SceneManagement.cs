// Stand-in for Unity's UnityEngine.SceneManagement: a load happens at the end of the frame, through the
// host's builder for that scene name (Engine.scenes). It does no rendering or sound.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string activeName;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeName };
        }

        public static void LoadScene(string name)
        {
            Engine.RequestScene(name, null);
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.RequestScene(name, op);
            return op;
        }
    }
}
