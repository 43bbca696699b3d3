/*
 * Moves the player around the outside of a round rocket. Horizontal input changes an angle around
 * the rocket's centre. The position is the rocket centre plus that angle's forward direction times
 * the rocket radius, and the height comes from the current layer. Trigger callbacks record the
 * ladder, tool and repair object being touched. Vertical input on a ladder starts a coroutine that
 * eases between layers, Jump swaps tools, and the Repair button toggles a coroutine around the
 * repair object's StartRepair/StopRepair. isMovingVertically and isRepairing block other input
 * while those coroutines run, and the Animator flags follow each state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SandBox.SN;
using Sandbox.JALDEZA;

public class PlayerController : MonoBehaviour
{
    public Rocket rocket;
    private Rigidbody _rigidbody;
    private Animator _animator;
    /// <summary>
    /// Yaw in degrees around the rocket centre. It is serialized, so its inspector value is the
    /// starting angle that Start applies.
    /// </summary>
    [SerializeField]
    private float currentRotation;

    /// <summary>
    /// Private and not serialized, so it starts at 0. Ladder input changes it, and every position
    /// update derives the height from it.
    /// </summary>
    private int currentLayer;
    /// <summary>
    /// Offset added to currentRotation for the mesh's yaw only. Left input gives 90, right gives
    /// -90, climbing gives 180 and repairing gives 90.
    /// </summary>
    public float playerRotation;

    public GameObject playerMesh;

    public GameObject weaponSocket;

    public BaseTool equippedTool;
    public BaseRepairObject currentRepairObject;

    public DebugSN db;

    private bool isMovingVertically;
    private bool isRepairing;
    /// <summary>
    /// Kept so the Repair button can stop exactly the coroutine instance it started.
    /// </summary>
    private IEnumerator repairRoutine;

    private Ladder overlappingLadder;
    private BaseTool overlappingTool;

    public bool isInputActive;

    /// <summary>
    /// When true, RepairObject ends before calling StartRepair, so no repair can begin.
    /// </summary>
    public bool isHardBlocker;

    public GameObject particles;


    // Start is called before the first frame update
    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponent<Animator>();

        // The yaw must be set first, because the next line reads transform.forward. With
        // currentLayer 0, firstLayerHeight 1 and layerHeight 10, the height is 0 × 10 + 1 = 1.
        _rigidbody.transform.eulerAngles = new Vector3(0, currentRotation, 0);
        _rigidbody.transform.position = rocket.transform.position + transform.forward * rocket.radius;
        _rigidbody.transform.position = new Vector3(_rigidbody.transform.position.x, currentLayer * rocket.layerHeight + rocket.firstLayerHeight, _rigidbody.transform.position.z);

    }

    // Update is called once per frame
    void Update()
    {
        #region INPUT

        #region ROTATION

        // Rotation is frozen while climbing or repairing. Only this block checks isInputActive;
        // the ladder and Jump blocks below do not.
        if (isInputActive && !isMovingVertically && !isRepairing)
        {
            // Move
            _animator.SetBool("climbing", false);
            playerRotation = 0;
            // Positive input lowers the angle at 100 degrees per second. For example, axis 1 with
            // a 0.02 s frame turns it by 2 degrees.
            currentRotation -= Input.GetAxis("Horizontal") * Time.deltaTime * 100;

            _rigidbody.transform.eulerAngles = new Vector3(0, currentRotation, 0);
            // The position is recomputed from the new forward direction, then the y is replaced by
            // the layer height. For example, layer 1 with layerHeight 10 and firstLayerHeight 1
            // gives y = 11.
            _rigidbody.transform.position = rocket.transform.position + transform.forward * rocket.radius;
            _rigidbody.transform.position = new Vector3(_rigidbody.transform.position.x, currentLayer * rocket.layerHeight + rocket.firstLayerHeight, _rigidbody.transform.position.z);

            if (Input.GetAxis("Horizontal") == 0)
            {
                _animator.SetBool("running", false);
                _animator.SetBool("runningWithTool", false);
                playerRotation = 0;
            } else
            {
                if (Input.GetAxis("Horizontal") < 0)
                {
                    playerRotation = 90;
                } else
                {
                    playerRotation = -90;
                }

                if (equippedTool != null)
                {
                    _animator.SetBool("running", true);
                    _animator.SetBool("hasTool", true);
                } else
                {
                    _animator.SetBool("running", true);
                    _animator.SetBool("hasTool", false);
                }
            }
        }

        #endregion

        #region UP&DOWN

        if(!isRepairing)
        {
            if (Input.GetAxis("Vertical") > 0)
            {
                if (overlappingLadder != null && !isMovingVertically)
                {
                    // The target is one layer above the ladder's own layer, capped at
                    // rocket.layerCount. For example, ladder layer 2 with layerCount 3 gives
                    // min(3, 3) = 3. It is set before the coroutine starts, because
                    // ChangeLadderPosition reads it for its end point.
                    currentLayer = Mathf.Min(overlappingLadder.getLayer() + 1, rocket.layerCount);
                    StartCoroutine(ChangeLadderPosition());
                    _animator.SetBool("climbing", true);
                    playerRotation = 180;
                }
            }
            else if (Input.GetAxis("Vertical") < 0)
            {
                if (overlappingLadder != null && !isMovingVertically)
                {
                    // Going down targets the ladder's own layer.
                    currentLayer = Mathf.Min(overlappingLadder.getLayer(), rocket.layerCount);
                    StartCoroutine(ChangeLadderPosition());
                    _animator.SetBool("climbing", true);
                    playerRotation = 180;
                }
            }

            #endregion

            #region JUMP
            // Swaps the held tool with the one being touched. With nothing touched, the held tool
            // is only dropped. With nothing held and nothing touched, nothing changes.
            if (Input.GetButtonDown("Jump") && !isMovingVertically)
            {
                BaseTool oldTool = equippedTool;
                equippedTool = null;
                if (overlappingTool != null)
                {
                    equippedTool = overlappingTool;

                    equippedTool.transform.parent = weaponSocket.transform;
                    equippedTool.transform.position = weaponSocket.transform.position;
                    equippedTool.equipped = true;
                    _animator.SetBool("hasTool", true);
                } 

                if (oldTool != null)
                {
                    oldTool.equipped = false;
                    oldTool.transform.parent = null;
                    // The dropped tool is unparented and placed half a unit below the player's
                    // origin.
                    oldTool.transform.position = transform.position - transform.up * .5f;
                }

                // The dropped tool becomes the touched tool, so a second Jump picks it up again
                // without a new trigger event. If nothing was held, this clears the reference.
                overlappingTool = oldTool;
            }
            #endregion
        }

        #region REPAIR

        // This runs outside the isRepairing guard, so the same button cancels a running repair.
        if (Input.GetButtonDown("Repair"))
        {
            if(currentRepairObject != null)
            {
                if( !isRepairing)
                {
                    repairRoutine = RepairObject();
                    StartCoroutine(repairRoutine);
                } else
                {
                    // Cancelling must clear the object's isBeingRepaired, the coroutine and the
                    // visuals together. Otherwise the object would keep counting its repair.
                    currentRepairObject.StopRepair();

                    StopCoroutine(repairRoutine);
                    isRepairing = false;
                    _animator.SetBool("fixingThings", false);
                    particles.SetActive(false);
                }
            }
        }

        // This reads the Animator flag, so facing overrides the 0 or -90 set above for as long as
        // the repair animation is on.
        if(_animator.GetBool("fixingThings"))
        {
            playerRotation = 90f;
        }

        #endregion
        #endregion

        #region PlayerRotation
        // The mesh faces the orbit angle plus the local offset, while the root keeps the plain
        // orbit yaw.
        playerMesh.transform.eulerAngles = new Vector3(0, playerRotation + currentRotation, 0);
        #endregion

        if(isRepairing)
        {
            // Stops automatically when the object reference was cleared by leaving its trigger, or
            // once it reports repaired. Fuel objects are excluded because their pumping sets them
            // repaired every frame and they end through StopRepair instead.
            if(currentRepairObject == null 
                || ( currentRepairObject.isRepaired() && typeof(RepairObjectFuel).Name != currentRepairObject.GetType().Name ))
            {
                isRepairing = false;
                _animator.SetBool("fixingThings", false);
                StopCoroutine(repairRoutine);
                particles.SetActive(false);
            }
        }
    }

    private IEnumerator RepairObject()
    {
        if(currentRepairObject == null || isHardBlocker)
        {
            yield break;
        } 

        Debug.Log("START REPAIR");

        // StartRepair returns false when the player lacks the needed tool. The coroutine then ends
        // with no state changed.
        if (currentRepairObject.StartRepair())
        {
            particles.SetActive(true); 
            isRepairing = true;
            _animator.SetBool("fixingThings", true);
            // Waits frame by frame until StopRepair clears isBeingRepaired, or until the reference
            // is nulled by walking away.
            while (currentRepairObject != null && currentRepairObject.isBeingRepaired)
            {
                yield return null;
            }
            isRepairing = false;
            particles.SetActive(false);

            _animator.SetBool("fixingThings", false);
            Debug.Log("DONE");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("BEGIN OVERLAP");
        // This searches the collider's object and its parents. Ladder is checked first, then tool,
        // then repair object, and the first match returns, so a collider under more than one of
        // them registers only the first.
        Ladder ladder = other.GetComponentInParent<Ladder>();
        if(ladder != null)
        {
            overlappingLadder = ladder;
            Debug.Log("BEGIN OVERLAP LADDER");
            return;
        }

        BaseTool tool = other.GetComponentInParent<BaseTool>();
        if(tool != null)
        {
            overlappingTool = tool;
            Debug.Log("BEGIN OVERLAP TOOL");
            return;
        }

        BaseRepairObject repairObj = other.GetComponentInParent<BaseRepairObject>();
        if (repairObj != null)
        {
            currentRepairObject = repairObj;
            Debug.Log("BEGIN OVERLAP REPAIROBJECT");
            return;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Ladder ladder = other.GetComponentInParent<Ladder>();
        if (ladder != null)
        {
            // Cleared regardless of which ladder was left.
            overlappingLadder = null;
            Debug.Log("END OVERLAP LADDER");
            return;
        }

        BaseTool tool = other.GetComponentInParent<BaseTool>();
        if (tool != null)
        {
            // After a Jump drop, the dropped tool stays tracked until the player's trigger leaves
            // it.
            if (overlappingTool == tool)
            {
                overlappingTool = null;
            }
            Debug.Log("END OVERLAP TOOL");
            return;
        }

        BaseRepairObject repairObj = other.GetComponentInParent<BaseRepairObject>();
        if (repairObj != null)
        {
            // As with tools, leaving another repair object does not forget the tracked one.
            if (currentRepairObject == repairObj)
            {
                currentRepairObject = null;
            }
            Debug.Log("END OVERLAP REPAIR");
            return;
        }
    }

    private IEnumerator ChangeLadderPosition()
    {
        // Blocks rotation, ladder input and Jump until the move finishes.
        isMovingVertically = true;

        float t = 0;
        Vector3 start = transform.position;
        // Only the height changes; x and z stay where the climb began.
        Vector3 end = new Vector3(transform.position.x, currentLayer * rocket.layerHeight + rocket.firstLayerHeight, transform.position.z);

        // Stops once t passes 1 or the position lands exactly on the target.
        while (t <= 1 && transform.position.Equals(end) == false)
        {
            // At 1.2 per second, t reaches 1 after about 0.83 seconds.
            t += Time.deltaTime * 1.2f;
            transform.position = Vector3.Lerp(start, end, t.Ease(2));
            yield return null;
        }


        isMovingVertically = false;
    }
}
