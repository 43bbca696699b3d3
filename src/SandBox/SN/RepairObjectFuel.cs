/*
 * A fuel tank version of a repair object. While broken, it drains the rocket's actFuel at
 * fuelLeakage per second, floored at 0. While being repaired, it pumps fuel back at fuelPumping
 * per second up to maxFuel. neededTool is rewritten every frame to the name of the player's held
 * tool, so any held tool passes the trigger check. The progress bar shows the tank level rather
 * than repair time.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SandBox.SN
{
    public class RepairObjectFuel : BaseRepairObject
    {
        public float fuelPumping;
        public float fuelLeakage = 1.5f;

        /// <summary>
        /// Converts the leak rate into the pump rate. With the defaults, 1.5 × 2 gives 3 fuel per
        /// second.
        /// </summary>
        public int realationPumpToLeak = 2;
        // Start is called before the first frame update
        void Start()
        {
            // base.Start assigns player, which the next line reads.
            base.Start();
            // With no tool held this is empty, but the trigger check also requires a non-null
            // tool, so an empty name never matches.
            neededTool = player.equippedTool == null ? string.Empty : player.equippedTool.GetType().Name;
            // Computed once, so later changes to fuelLeakage or the ratio leave the pump rate
            // unchanged.
            fuelPumping = fuelLeakage * realationPumpToLeak;
        }

        // Update is called once per frame
        void Update()
        {
            neededTool = player.equippedTool == null ? string.Empty : player.equippedTool.GetType().Name;
            
            if (db && db.DebugModeUpdate)
            {
                Debug.Log("update " + GetType() + " " + GetInstanceID());
            }

            

            if (!repaired)
            {
                // Subtracts the leak and floors at 0. For example, actFuel 0.02 with leakage 1.5
                // and a 0.02 s frame gives 0.02 - 0.03 < 0, so the result is 0.
                player.rocket.actFuel = player.rocket.actFuel - fuelLeakage * Time.deltaTime <= 0 ? 0 : player.rocket.actFuel - fuelLeakage * Time.deltaTime;
            }
            // The leak is applied before Repairing, and Repairing marks the tank repaired, so
            // draining stops from the next frame.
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

        private void Repairing()
        {
            if (canBeRepaired)
            {
                // Each pumping frame restarts the break countdown and shows the fixed model.
                setRepaired(true);
                float repair = player.rocket.actFuel + fuelPumping * Time.deltaTime;
                Color actColor = progBarBackground.GetComponent<Image>().color;
                actColor.a = 1;
                progBarBackground.GetComponent<Image>().color = actColor;
                progBarProgress.GetComponent<Image>().color = actColor;
                // For example, actFuel 99.95 plus 3 × 0.02 gives 100.01, which is at least 100, so
                // the tank is set to 100. StopRepair then ends PlayerController's wait loop.
                if (repair >= player.rocket.maxFuel)
                {
                    player.rocket.actFuel = player.rocket.maxFuel;
                    UpdateProgress();
                    StopRepair();
                }
                else
                {
                    player.rocket.actFuel = repair;
                    UpdateProgress();

                }
            }
            else
            {
                StopRepair();
            }
        }

        /// <summary>
        /// Fill is the tank level, for example 40 / 100 = 0.4. This private method does not
        /// override the virtual one, so the inherited StartRepair still calls the base calculation.
        /// </summary>
        private void UpdateProgress()
        {

            progBarProgress.GetComponent<Image>().fillAmount = player.rocket.actFuel / player.rocket.maxFuel;
        }

        private void OnTriggerStay(Collider collider)
        {
            if (db && db.DebugModeCollission)
            {
                Debug.Log(GetType() + " " + GetInstanceID() + " collides");
                Debug.Log("player found: " + (collider.GetComponentInParent<PlayerController>() != null));
                Debug.Log("correct tool: " + (player.equippedTool ? player.equippedTool.GetType().Name : "none") + " == " + neededTool);
            }

            PlayerController p = collider.GetComponentInParent<PlayerController>();
            // Same test as the base class, but the bar is filled through this class's private
            // ShowProgress.
            if (p != null && p.equippedTool != null && p.equippedTool.GetType().Name == neededTool)
            {
                canBeRepaired = true;
                ShowProgress();
            }
            else if (p != null)
            {
                canBeRepaired = false;
                if (meshOutline != null)
                {
                    meshOutline.SetActive(true);
                }
            }
        }
        private void OnTriggerExit(Collider collider)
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

            if (canBeRepaired && collider.GetComponentInParent<PlayerController>() != null)
            {
                canBeRepaired = false;
            }
            // The bar hides for any collider that leaves.
            HideProgress();
        }

        private void ShowProgress()
        {
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 1;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;

            UpdateProgress();
        }

        private void HideProgress()
        {
            Color actColor = progBarBackground.GetComponent<Image>().color;
            actColor.a = 0;
            progBarBackground.GetComponent<Image>().color = actColor;
            progBarProgress.GetComponent<Image>().color = actColor;
        }
    }
}
