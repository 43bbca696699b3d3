using UnityEngine;

namespace SandBox.SN
{
    /// <summary>
    /// Inspector switches for debug logging; DebugMode is a master switch over the two detailed
    /// flags.
    /// </summary>
    public class DebugSN : MonoBehaviour
    {
        public bool DebugModeUpdate;
        public bool DebugModeCollission;
        public bool DebugMode = true;

        private bool oldDebugMode;
        private bool saveUpdate;
        private bool saveCollission;
        // Start is called before the first frame update
        void Start()
        {
            // The switches as set before play count as unchanged, so the first Update keeps them.
            oldDebugMode = DebugMode;
        }

        // Update is called once per frame
        void Update()
        {
            // When the master switch turns off, the detail flags are saved so that turning it back
            // on can restore them.
            if (oldDebugMode != DebugMode && !DebugMode)
            {
                saveUpdate = DebugModeUpdate;
                saveCollission = DebugModeCollission;
            }

            if (!DebugMode)
            {
                DebugModeUpdate = false;
                DebugModeCollission = false;
            } else if( oldDebugMode != DebugMode)
            {
                DebugModeUpdate = saveUpdate;
                DebugModeCollission = saveCollission;
            }

            // Remembering the last value makes save and restore happen only on the frame it
            // changes.
            oldDebugMode = DebugMode;
        }
    }
}
