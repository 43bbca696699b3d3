using UnityEngine;
using UnityEngine.UI;

namespace SandBox.SN
{
    /// <summary>
    /// A part that needs a ToolHammer.
    /// </summary>
    public class RepairObjectHammer : BaseRepairObject
    {
        // Start is called before the first frame update
        void Start()
        {
            base.Start();
            // Set after base.Start, so this value replaces whatever the inspector holds.
            neededTool = typeof(ToolHammer).Name;
        }

        // Update is called once per frame
        void Update()
        {
            base.Update();
            if (db && db.DebugModeUpdate)
            {
                Debug.Log("update " + GetType() + " " + GetInstanceID());
            }
        }
    }
}
