using UnityEngine;
using UnityEngine.UI;

namespace SandBox.SN
{
    /// <summary>
    /// A part that needs a ToolScrewdriver.
    /// </summary>
    public class RepairObjectScrewdriver : BaseRepairObject
    {
        // Start is called before the first frame update
        void Start()
        {
            base.Start();
            // Set by class name, so renaming ToolScrewdriver needs no change here.
            neededTool = typeof(ToolScrewdriver).Name;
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
