using UnityEngine;

namespace SandBox.SN
{
    /// <summary>
    /// Its class name is what a hammer repair object asks for.
    /// </summary>
    public class ToolHammer : BaseTool
    {
        // Update is called once per frame
        void Update()
        {
            if (db && db.DebugModeUpdate)
            {
                Debug.Log("update " + GetType() + " " + GetInstanceID());
            }
        }
    }
}
