using UnityEngine;
using UnityEngine.UI;

namespace SandBox.SN
{
    /// <summary>
    /// A part that needs a ToolTube.
    /// </summary>
    public class RepairObjectTube : BaseRepairObject
    {
        // Start is called before the first frame update
        void Start()
        {
            base.Start();
            // Must equal ToolTube's class name, because tools are matched by type name.
            neededTool = typeof(ToolTube).Name;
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
