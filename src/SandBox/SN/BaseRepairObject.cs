/*
 * Shared logic for rocket parts that break on a timer and are fixed by a player holding the right
 * tool. Start finds the tagged progress bar and the player, then applies the initial repaired
 * state. Update counts timeTillBrokenLeft down while the part is repaired and idle, and calls
 * Repairing while isBeingRepaired. The trigger callbacks set canBeRepaired while the player stands
 * in range with a tool whose type name equals neededTool. PlayerController calls StartRepair,
 * which reports whether the repair began. Repairing then counts repairTimeLeft down, reports
 * completion to gameSystem and calls StopRepair.
 */
using UnityEngine;
using UnityEngine.UI;
using Sandbox.JALDEZA;

namespace SandBox.SN
{
    public abstract class BaseRepairObject : MonoBehaviour
    {
        /// <summary>
        /// Start passes this value to setRepaired, so an inspector value of false starts the object
        /// broken.
        /// </summary>
        public bool repaired = true;
        /// <summary>
        /// Compared with the runtime type name of the player's equipped tool, for example
        /// "ToolHammer".
        /// </summary>
        public string neededTool;
        public GameObject goFixed;
        public GameObject goBroken;
        public GameObject progBarBackground;
        public GameObject progBarProgress;

        public GameObject meshOutline;
        public bool canBeRepaired;
        public bool isBeingRepaired;
        public PlayerController player;

        /// <summary>
        /// repairTimeLeft counts down from repairTime while repairing. timeTillBrokenLeft counts
        /// down from timeTillBroken while the part is repaired and not being repaired.
        /// </summary>
        public float repairTime;
        public float repairTimeLeft;
        public float timeTillBroken;
        public float timeTillBrokenLeft;
        public DebugSN db;

        public GameSystem gameSystem;

        // Start is called before the first frame update
        protected virtual void Start()
        {
            if(meshOutline != null)
            {
                meshOutline.SetActive(false);
            }
            // Each repair object looks up the same tagged images, so they share one progress bar,
            // and any inspector value is replaced here.
            progBarBackground = GameObject.FindGameObjectWithTag("ProgressBackground");
            progBarProgress = GameObject.FindGameObjectWithTag("ProgressBarFull");
            player = FindObjectOfType<PlayerController>();
            setRepaired(repaired);
        }

        // Update is called once per frame
        public virtual void Update()
        {
            if (db && db.DebugModeUpdate)
            {
                Debug.Log("update " + GetType() + " " + GetInstanceID());
                Debug.Log("Equipped Tool: " + (player.equippedTool ? player.equippedTool.GetType() + " " + player.equippedTool.GetInstanceID() : "none"));
                Debug.Log("Needed Tool: " + neededTool.GetType() + " " + GetInstanceID());
                Debug.Log("could be repaired: " + (player.equippedTool && neededTool == player.equippedTool.GetType().Name));
                Debug.Log("Can now be Repaired: " + canBeRepaired);
            }

            // The break timer pauses while a repair runs.
            if (isBeingRepaired)
            {
                Repairing();
            }
            else
            {
                if (repaired)
                {
                    timeTillBrokenLeft = timeTillBrokenLeft - Time.deltaTime;
                    if (timeTillBrokenLeft <= 0)
                    {
                        setRepaired(false);
                    }
                }
            }
        }

        protected virtual void Repairing()
        {
            // If the player leaves or switches tools, the repair stops but repairTimeLeft keeps
            // its value, so the next attempt resumes.
            if (canBeRepaired)
            {
                UpdateProgress();
                repairTimeLeft = repairTimeLeft - Time.deltaTime;

                if(repairTimeLeft <= 0)
                {
                    // Clamping makes the final fill exactly 1. For example, (4 - 0) / 4 = 1.
                    repairTimeLeft = 0;
                    UpdateProgress();
                    setRepaired(true);
                    StopRepair();
                    gameSystem.AddRepairedStatus(this);
                }
            }
            else
            {
                StopRepair();
            }
        }

        public virtual bool StartRepair()
        {
            // The background colour with alpha 1 is written to both images. The bar appears even
            // when the repair cannot start, and the fill takes the background's RGB.
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 1;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;

            UpdateProgress();
            if(canBeRepaired)
            {
                isBeingRepaired = true;
            } 

            // PlayerController's coroutine only enters its wait loop when this is true.
            return canBeRepaired;
        }

        public virtual void StopRepair()
        {
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 0;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;

            isBeingRepaired = false;
        }

        public virtual void UpdateProgress()
        {
            // Fraction done. For example, repairTime 4 with 1 second left gives (4 - 1) / 4 =
            // 0.75.
            progBarProgress.GetComponent<Image>().fillAmount = (repairTime - repairTimeLeft) / repairTime;
        }

        public void ShowProgress()
        {
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 1;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;

            UpdateProgress();
        }

        public void HideProgress()
        {
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 0;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;
        }

        public bool isRepaired()
        {
            return repaired;
        }

        public void setRepaired(bool state)
        {
            // Every call restarts the break countdown, including a call that marks the part
            // repaired again.
            timeTillBrokenLeft = timeTillBroken;
            repaired = state;
            if (state)
            {
                goBroken.SetActive(false);
                goFixed.SetActive(true);
            }
            else
            {
                // Only breaking refills repairTimeLeft, so partial progress survives StopRepair
                // until the part breaks again.
                repairTimeLeft = repairTime;
                goBroken.SetActive(true);
                goFixed.SetActive(false);
            }
        }

        public void OnTriggerStay(Collider collider)
        {
            if(db && db.DebugModeCollission)
            {
                Debug.Log(GetType() + " " + GetInstanceID() + " collides");
                Debug.Log("player found: " + (collider.GetComponentInParent<PlayerController>() != null));
                Debug.Log("correct tool: " + (player.equippedTool ? player.equippedTool.GetType().Name : "none") + " == " + neededTool);
            }

            PlayerController p = collider.GetComponentInParent<PlayerController>();
            // This fires every physics step while the collider stays, so changing tools in range
            // updates canBeRepaired at once.
            if (p != null && p.equippedTool != null && p.equippedTool.GetType().Name == neededTool)
            {
                canBeRepaired = true;
                ShowProgress();
            }
            else if (p != null)
            {
                // The outline shows only while the player is in range without the matching tool.
                canBeRepaired = false;
                if(meshOutline != null)
                {
                    meshOutline.SetActive(true);
                }
            }
        }
        public void OnTriggerExit(Collider collider)
        {
            if (meshOutline != null)
            {
                meshOutline.SetActive(false);
            }

            if (db && db.DebugModeCollission)
            {
                Debug.Log(GetType() + " " + GetInstanceID() + " collides");
                Debug.Log("player found: " + (collider.GetComponentInParent<PlayerController>() != null));
                Debug.Log("correct tool: " + (player.equippedTool ? player.equippedTool.GetType().Name : "none") + " == " + neededTool);
            }

            // Any collider leaving hides the bar and the outline, but only the player clears
            // canBeRepaired.
            if (canBeRepaired && collider.GetComponentInParent<PlayerController>() != null)
            {
                canBeRepaired = false;
            }
            HideProgress();
        }


        public int GetLayer()
        {
            // The height is mapped back to a layer index. For example, y 21 with firstLayerHeight
            // 1 and layerHeight 10 gives (21 - 1) / 10 = 2. The cast truncates toward zero.
            return (int)((transform.position.y - player.rocket.firstLayerHeight) / player.rocket.layerHeight);
        }


    }
}
