using UnityEngine;
using UnityEngine.SceneManagement;

namespace Sandbox.JALDEZA
{
    /// <summary>
    /// Switches between scenes; the scene's GameManager is reached through instance.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        public static GameManager instance;

        void Awake()
        {
            instance = this;
        }

        public void SwitchScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
