/*
 * A carryable tool whose runtime type name repair objects compare with neededTool.
 * PlayerController sets equipped and reparents it.
 */
using UnityEngine;

namespace SandBox.SN
{
    public class BaseTool : MonoBehaviour
    {

        public bool equipped;
        public int currentStagePos;
        public DebugSN db;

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
