/*
 * Drives one placed scene object. Humans and living creatures wander around an anchor point and
 * snap to the ground with downward raycasts. Fluids only toggle their sound and turn a selection
 * marker. Each frame Update calls BEH_UpdateDefaultFieldMovement, which alternates between idling
 * and travelling until within 0.2 units of a point chosen by GG_RefreshDestination. For humans
 * that refresh also picks structures to tear down, fight or talk partners, and a build spot used
 * on arrival. The GameManager found in Awake supplies the water level, editor mode and scenario
 * level to all of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GenericObject : MonoBehaviour
{
    public string gg_Name;
    public string gg_Category;
    public int gg_CategoryInt;
    [HideInInspector]
    public bool selected;
    /// <summary>
    /// True while the object is held by the editor; it pauses wandering and the water-side deletion
    /// checks in Update.
    /// </summary>
    private bool taken;
    private GameManager mngr;
    public LayerMask gg_DragViaSeparateLayer;
    public Vector3 gg_StartingScale;

    [Header("Human Controller")]
    public bool gg_IsHuman;
    public bool gg_Man;
    public bool gg_IsFighting;
    public bool gg_DestroyStructure;
    public bool gg_IsEvolving;
    private bool gg_HumanBuiltSomething;
    public GenericObject gg_FightingTarget;
    public GameObject[] gg_HumanPhases;

    [Header("Other Controller")]
    public bool gg_IsAlive;
    /// <summary>
    /// Decides which side of the first water object's surface height the creature must stay on,
    /// both when choosing destinations and when deciding to delete itself.
    /// </summary>
    public bool gg_LivingOnGround = true;
    public bool gg_IsAliveStatic;
    /// <summary>
    /// Marks creatures whose height is probed by a grandchild (child 0 of child 0) instead of the
    /// root transform, see Start.
    /// </summary>
    public bool gg_UnderWater_AnotherSetter;

    [Header("Both-Corresponding Controller")]
    public float gg_MoveSpeed = 1;
    /// <summary>
    /// x and y are the lower and upper bounds of the random idle wait, in seconds, before a new
    /// destination is picked.
    /// </summary>
    public Vector2 gg_IdleMovement_MaxMin = new Vector2(1, 5);
    public int gg_StructureLevel;
    private bool gg_Fluid;
    private bool gg_TravellingToDestination;
    /// <summary>
    /// Defaults to the current position in GG_RefreshDestination, so a rejected or missed raycast
    /// makes the object arrive at once and idle again.
    /// </summary>
    private Vector3 gg_Destination;
    /// <summary>
    /// Guards against starting more than one travellingDelay coroutine; cleared by
    /// GG_RefreshDestination.
    /// </summary>
    private bool gg_Coroutined;
    /// <summary>
    /// Centre of the wander area; reset to the drop position in GG_EnableCollider, and its y is
    /// forced to 20 so the refresh ray starts from above.
    /// </summary>
    private Vector3 gg_StartingField;
    public LayerMask MyRefreshPosMask;

    /// <summary>
    /// Counts idle seconds; above 5 it forces a destination refresh even if the delay coroutine was
    /// stopped.
    /// </summary>
    private float alternativeTimer;

    private AudioSource audios;

    private Transform YSetter;
    private Animator myAnim;

    bool letsBuiltSomething = false;
    /// <summary>
    /// Structures built by this human at the current scenario level; building is allowed while it
    /// is at most 2, so up to three per level.
    /// </summary>
    private int builtStructures = 0;
    /// <summary>
    /// Scenario level seen at the last refresh; used to reset builtStructures and to pick structure
    /// levels.
    /// </summary>
    private int mycurrentLevel;

    /// <summary>
    /// Locks GG_Human_SetMode until the phase timer or deselection restores phase 0.
    /// </summary>
    private bool alreadystarted = false;

    private void Awake()
    {
        gg_StartingScale = transform.localScale;

        if (tag == "Human")
        {
            gg_IsHuman = true;
        }

        myAnim = GetComponentInChildren<Animator>();

        // Fluids are recognised only by "Fluid" in the object name, and they skip all movement and
        // water checks.
        gg_Fluid = transform.name.Contains("Fluid");
        if (gg_Fluid)
        {
            audios = GetComponent<AudioSource>();
        }

        mngr = FindObjectOfType(typeof(GameManager)) as GameManager;

        if (gg_IsHuman)
        {
            // Humans take part in building and demolishing only from scenario level 5 upward.
            if (mngr.saveloadSystem.ScenarioLevel >= 5)
            {
                gg_IsEvolving = true;
            }
        }
    }

    private void Start()
    {
        // The spawn position becomes the first wander anchor.
        gg_StartingField = transform.position;

        if (gg_IsHuman)
        {
            myAnim = GetComponentInChildren<Animator>();

            if (myAnim)
            {
                myAnim.SetBool("Man", gg_Man);
            }
        }

        mngr.SCENARIO_CheckForTask();

        if (gg_UnderWater_AnotherSetter)
        {
            YSetter = transform.GetChild(0).GetChild(0);
        }
        else
        {
            YSetter = transform;
        }

        // Fluids and non-living, non-human objects stop here, so only creatures and humans get
        // particle collision receivers.
        if (gg_Fluid || (!gg_IsAlive && !gg_IsHuman))
        {
            return;
        }

        myAnim = GetComponentInChildren<Animator>();

        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.gameObject.AddComponent<ParticleCollisionReceiver>();
        }
    }

    private void Update()
    {
        if (gg_Fluid)
        {
            audios.enabled = GetComponent<ParticleSystem>().isEmitting;
            // LookAt(2p − t) aims along the line from the player target through this object, so
            // the marker faces away from the target.
            transform.Find("FluidSelection").transform.LookAt(2 * transform.position - mngr.ss_MainPlayerTarget.transform.position);
            return;
        }

        if (gg_IsHuman || gg_IsAlive)
        {
            if (!taken)
            {
                BEH_UpdateDefaultFieldMovement();
            }
        }

        if (gg_IsAlive || gg_IsAliveStatic)
        {
            if (!taken)
            {
                if (gg_LivingOnGround)
                {
                    // Ground creatures that end up below the water surface, or water creatures
                    // that end up above it, are removed.
                    if (YSetter.position.y < mngr.ss_WaterObjects[0].transform.position.y)
                    {
                        GG_Delete();
                    }
                }
                else
                {
                    if (YSetter.position.y > mngr.ss_WaterObjects[0].transform.position.y)
                    {
                        GG_Delete();
                    }
                }
            }
        }
    }

    private void BEH_UpdateDefaultFieldMovement()
    {
        // Humans in any phase other than 0 stand still with walking switched off.
        if (gg_IsHuman && !gg_HumanPhases[0].activeInHierarchy)
        {
            if (!myAnim)
            {
                myAnim = GetComponentInChildren<Animator>();
            }

            if (myAnim)
            {
                myAnim.SetBool("isWalking", false);
            }

            return;
        }

        if (gg_IsHuman && !myAnim)
        {
            myAnim = GetComponentInChildren<Animator>();
        }

        if (!gg_TravellingToDestination)
        {
            if (!gg_Coroutined)
            {
                // Float Random.Range, so any wait between the two bounds, inclusive.
                StartCoroutine(travellingDelay(Random.Range(gg_IdleMovement_MaxMin.x, gg_IdleMovement_MaxMin.y)));
            }

            alternativeTimer += Time.deltaTime;

            if (alternativeTimer > 5)
            {
                GG_RefreshDestination();
            }

            // The idle branch is reached on arrival, so a chased or targeted object is deleted
            // once the human reaches it; non-human victims leave a mess object behind.
            if (gg_IsFighting || gg_DestroyStructure)
            {
                if (gg_FightingTarget)
                {
                    gg_FightingTarget.GG_Delete();

                    if (!gg_FightingTarget.gg_IsHuman)
                    {
                        Instantiate(mngr.Mess, transform.position, Quaternion.identity);
                    }
                }
            }

            myAnim.SetBool("isRunning", false);

            // Build flag set by GG_RefreshDestination; the structure appears at the arrival spot
            // only if BuildLogic accepts that position.
            if (letsBuiltSomething)
            {
                // Index into mngr.ObjectCategories of the category whose modules are built here.
                int Structure_ID = 4;

                if (mngr.GetComponent<BuildLogic>().checkMyPosition(transform.position))
                {
                    List<GameObject> SomethingToBuild = new List<GameObject>();

                    foreach (GameObject GO in mngr.ObjectCategories[Structure_ID].Modules)
                    {
                        // Only modules whose structure level equals the scenario index mapped from
                        // the human's current level are candidates.
                        if (GO.GetComponent<GenericObject>().gg_StructureLevel == mngr.ScenarioLevelIndexes[mycurrentLevel])
                        {
                            SomethingToBuild.Add(GO);
                        }
                    }

                    // Integer Random.Range excludes the upper bound, so it yields a valid index
                    // from 0 to Count − 1.
                    GameObject STB = Instantiate(SomethingToBuild[Random.Range(0, SomethingToBuild.Count)]).gameObject;

                    STB.name = "CreatedByHuman";
                    STB.transform.position = transform.position;
                    // This tag is what GG_RefreshDestination searches for when counting and
                    // choosing structures to destroy.
                    STB.tag = "ByHuman";
                    // From level 6 the yaw jitters between −15 and 14 degrees; below it any
                    // integer yaw from −180 to 179 is used.
                    if (mycurrentLevel >= 6)
                    { 
                        STB.transform.localScale /= 1f;
                        STB.transform.Rotate(0, (Random.Range(-15, 15)), 0f);
                    }
                    else
                    {
                       STB.transform.Rotate(0, (Random.Range(-180, 180)), 0f);
                    }

                    builtStructures++;
                }

                // Both flags are cleared whether or not a structure was placed, so each build
                // attempt happens once per arrival.
                gg_DestroyStructure = false;
                letsBuiltSomething = false;
            }

            if (myAnim && myAnim.GetBool("isWalking"))
            {
                myAnim.SetBool("isWalking", false);
            }

            // While talking the human keeps turning toward its partner's position stored in
            // gg_Destination.
            if (gg_IsHuman && myAnim && myAnim.GetBool("isTalking"))
            {
                Quaternion lookRotation = Quaternion.LookRotation(new Vector3(gg_Destination.x, 0, gg_Destination.z) - new Vector3(transform.position.x, 0, transform.position.z));
                transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, 10 * Time.deltaTime);
            }
        }
        else
        {
            if (gg_IsHuman)
            {
                // Distances are measured on the XZ plane only, so a height difference does not
                // block arrival.
                if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(gg_Destination.x, 0, gg_Destination.z)) < 0.2f)
                {
                    gg_TravellingToDestination = false;
                }

                if (gg_FightingTarget)
                {
                    // The destination follows the target every frame, so the human chases a moving
                    // target.
                    gg_Destination = gg_FightingTarget.transform.position;
                }
            }
            else
            {
                if (Vector3.Distance(new Vector3(transform.position.x, 0, transform.position.z), new Vector3(gg_Destination.x, 0, gg_Destination.z)) < 0.2f)
                {
                    gg_TravellingToDestination = false;
                }
            }

            if (myAnim && !myAnim.GetBool("isWalking"))
            {
                myAnim.SetBool("isWalking", true);
            }

            Quaternion newRotation = Quaternion.LookRotation(new Vector3(gg_Destination.x, 0, gg_Destination.z) - new Vector3(transform.position.x, 0, transform.position.z));
            // Lerp with 10·deltaTime turns gradually; movement is always along the current
            // forward, so paths curve.
            transform.rotation = Quaternion.Lerp(transform.rotation, newRotation, 10 * Time.deltaTime);

            transform.position += transform.forward * gg_MoveSpeed * Time.deltaTime;

            // Casting from 20 units above finds the ground under the new position even on slopes
            // that rose above the object.
            Ray ray = new Ray(transform.position + (Vector3.up * 20f), Vector3.down);
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(ray, out hit, Mathf.Infinity, MyRefreshPosMask))
            {
                if (hit.collider)
                {
                   if (gg_IsHuman)
                    {
                        if (hit.point.y > mngr.ss_WaterObjects[0].transform.position.y)
                        {
                            transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                            myAnim.SetBool("inWater", false);
                        }
                        else
                        {
                            // Below the water line a human floats at the surface, lowered by
                            // scale.x / 2.5, e.g. 0.4 units for scale 1.
                            transform.position = new Vector3(transform.position.x, mngr.ss_WaterObjects[0].transform.position.y - transform.localScale.x / 2.5f, transform.position.z);
                            myAnim.SetBool("inWater", true);
                        }
                    }
                    else
                    {
                        transform.position = new Vector3(transform.position.x, hit.point.y, transform.position.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Waits the random idle time, then picks a new destination; gg_Coroutined keeps Update from
    /// stacking copies.
    /// </summary>
    private IEnumerator travellingDelay(float delay)
    {
        gg_Coroutined = true;

        if (gg_IsHuman && myAnim && !myAnim.GetBool("isRunning"))
        {
            myAnim.SetBool("isRunning", false);
        }

        yield return new WaitForSeconds(delay);
        GG_RefreshDestination();
        yield return null;
    }

    private void GG_RefreshDestination()
    {
        alternativeTimer = 0;
        gg_Coroutined = false;

        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();

        gg_Destination = transform.position;
        // Setting y to 20 makes the ray below start above the terrain around the anchor.
        gg_StartingField.y = 20;

        // Integer Random.Range calls, so each horizontal offset is a whole number of units near
        // the anchor.
        ray = new Ray(gg_StartingField + new Vector3(Random.Range(Random.Range(-2, 2), Random.Range(-2, 2)), 0f, Random.Range(Random.Range(-2, 2), Random.Range(-2, 2))), Vector3.down);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, MyRefreshPosMask))
        {
            if (hit.collider)
            {
                if (gg_IsHuman)
                {
                    // Every refresh resets the human to plain walking at speed 0.5 before choosing
                    // a new activity.
                    letsBuiltSomething = false;
                    gg_DestroyStructure = false;
                    myAnim.SetBool("isTalking", false);
                    myAnim.SetBool("isRunning", false);
                    gg_MoveSpeed = 0.5f;

                    if (mycurrentLevel != mngr.saveloadSystem.ScenarioLevel)
                    {
                        builtStructures = 0;
                    }

                    mycurrentLevel = mngr.saveloadSystem.ScenarioLevel;

                    // Values 4 to 7 (half the outcomes) start an activity; fighting humans also
                    // accept 2 and 3, giving three in four.
                    int result = Random.Range(0, 8);
                    if (result > 3 || (gg_IsFighting && result > 1))
                    {
                        if (gg_IsEvolving && builtStructures <= 2)
                        {
                            int byHumanCount = 0;
                            List<GenericObject> structures_ListedDestroy = new List<GenericObject>();

                            foreach (GameObject Structure in GameObject.FindGameObjectsWithTag("ByHuman"))
                            {
                                // Keeps every human-built structure except those at level
                                // mycurrentLevel − 4, e.g. at level 6 the level-2 structures stay
                                // and all others become demolition targets.
                                if (Structure.GetComponent<GenericObject>().gg_StructureLevel != mycurrentLevel - 4)
                                {
                                    structures_ListedDestroy.Add(Structure.GetComponent<GenericObject>());
                                }
                                byHumanCount++;
                            }

                            if (structures_ListedDestroy.Count > 0)
                            {
                                gg_DestroyStructure = true;
                                // The nearest candidate by squared distance becomes the target,
                                // and the human runs at 1.5.
                                GenericObject closestGO = structures_ListedDestroy.OrderBy(t => (t.transform.position - transform.position).sqrMagnitude).FirstOrDefault();
                                gg_FightingTarget = closestGO;

                                myAnim.SetBool("isRunning", true);
                                gg_MoveSpeed = 1.5f;
                            }

                            // New structures are planned only while fewer than 10 human-built ones
                            // exist.
                            if (byHumanCount < 10)
                            {
                                letsBuiltSomething = true;
                            }
                        }

                        // A fighting human picks the nearest other living creature or human as a
                        // target, which replaces any demolition target chosen above.
                        if (gg_IsFighting)
                        {
                            List<GenericObject> nearestAliveOrHumans = new List<GenericObject>();

                            foreach (GenericObject GO in GameObject.FindObjectsOfType(typeof(GenericObject)))
                            {
                                if (GO.gg_IsHuman || GO.gg_IsAlive)
                                {
                                    if (GO != this && !GO.gg_Fluid)
                                    {
                                        nearestAliveOrHumans.Add(GO);
                                    }
                                }
                            }

                            if (nearestAliveOrHumans.Count > 0)
                            {
                                GenericObject closestGO = nearestAliveOrHumans.OrderBy(t => (t.transform.position - transform.position).sqrMagnitude).FirstOrDefault();
                                gg_FightingTarget = closestGO;
                                myAnim.SetBool("isRunning", true);
                                gg_MoveSpeed = 1.5f;
                            }
                        }
                        else
                        {
                            List<GenericObject> nearestHuman = new List<GenericObject>();

                            foreach (GenericObject GO in GameObject.FindObjectsOfType(typeof(GenericObject)))
                            {
                                if (GO.gg_IsHuman && GO != this)
                                {
                                    nearestHuman.Add(GO);
                                }
                            }

                            if (nearestHuman.Count > 0)
                            {
                                // The nearest other human becomes a talk partner; both get
                                // isTalking, and the partner's destination is set to this human's
                                // position.
                                GenericObject closestGO = nearestHuman.OrderBy(t => (t.transform.position - transform.position).sqrMagnitude).FirstOrDefault();
                                gg_Destination = closestGO.transform.position;
                                myAnim.SetBool("isTalking", true);
                                closestGO.myAnim.SetBool("isTalking", true);
                                closestGO.gg_Destination = transform.position;
                            }
                        }
                    }

                    // The ground point overwrites any destination set above for this human; a
                    // chase still works because the travel branch follows gg_FightingTarget.
                    gg_Destination = hit.point;

                    if (letsBuiltSomething)
                    {
                        gg_Destination = mngr.GetComponent<BuildLogic>().getMyPosition(transform.position);

                        // Vector3.zero from getMyPosition means no build spot was given, so the
                        // wander point is kept and building is cancelled.
                        if (gg_Destination == Vector3.zero)
                        {
                            gg_Destination = hit.point; letsBuiltSomething = false;
                        }
                    }
                }
                else //Everything else
                {
                    if (gg_LivingOnGround)
                    {
                        if (hit.point.y > mngr.ss_WaterObjects[0].transform.position.y)
                        {
                            gg_Destination = hit.point;
                        }
                    }

                    if (!gg_LivingOnGround)
                    {
                        if (gg_UnderWater_AnotherSetter)
                        {
                            // For probe-based swimmers the probe's local height is added, so the
                            // probe rather than the root must end up below the water surface.
                            if (hit.point.y + YSetter.localPosition.y < mngr.ss_WaterObjects[0].transform.position.y)
                            {
                                gg_Destination = hit.point;
                            }
                        }

                        if (!gg_UnderWater_AnotherSetter)
                        {
                            if (hit.point.y < mngr.ss_WaterObjects[0].transform.position.y)
                            {
                                gg_Destination = hit.point;
                            }
                        }
                    }
                }
            }
        }

        // Set even when no valid point was found; the object then arrives immediately since the
        // destination is its own position.
        gg_TravellingToDestination = true;
    }

    public void GG_Human_SetMode(int mode)
    {
        if (alreadystarted)
        {
            return;
        }

        // Only one phase object is active at a time; index 0 is the normal wandering phase.
        foreach (GameObject EE in gg_HumanPhases)
        {
            EE.SetActive(false);
        }

        gg_HumanPhases[mode].SetActive(true);

        // Phase 1 is timed: after 37 seconds ModeSwitchedOutted restores phase 0 and unlocks.
        if (mode == 1)
        {
            StartCoroutine(ModeSwitchedOutted(37f));
        }

        alreadystarted = true;
    }

    private IEnumerator ModeSwitchedOutted(float length)
    {
        yield return new WaitForSeconds(length);

        foreach (GameObject GO_NotNull in gg_HumanPhases)
        {
            GO_NotNull.SetActive(false);
        }

        gg_HumanPhases[0].SetActive(true);

        alreadystarted = false;

        yield return null;
    }

    public void GG_DisableCollider()
    {
        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.enabled = false;
        }

        // In the terrain editor the object is not marked as taken, so it keeps wandering and
        // checking the water level.
        if (mngr.ss_EditorType != GameManager.EditorType.Terrain)
        {
            taken = true;
        }
        else
        {
            taken = false;
        }

        if (gg_Fluid)
        {
            transform.Find("FluidSelection").gameObject.SetActive(false);
        }
    }

    public void GG_EnableCollider(bool playAnim = true)
    {
        taken = false;

        // In terrain editor mode the method returns before colliders are re-enabled, so they stay
        // off there.
        if (mngr.ss_EditorType == GameManager.EditorType.Terrain)
        {
            return;
        }

        if (mngr.ss_EditorType == GameManager.EditorType.Default)
        {
            if (gg_Fluid)
            {
                transform.Find("FluidSelection").gameObject.SetActive(false);
            }
        }
        else
        {
            if (gg_Fluid)
            {
                transform.Find("FluidSelection").gameObject.SetActive(true);
            }
        }

        foreach (Collider col in GetComponentsInChildren<Collider>())
        {
            col.enabled = true;
        }

        // Wherever the object was dropped becomes its new wander centre.
        gg_StartingField = transform.position;

        if (GetComponentInChildren<Animation>() && playAnim && !gg_UnderWater_AnotherSetter)
        {
            GetComponentInChildren<Animation>().Play();
        }
    }

    public void GG_RefreshPosition()
    {
        // Disabling colliders first keeps the ray from above from stopping on this object's own
        // colliders.
        GG_DisableCollider();

        Ray ray = new Ray(transform.position + (Vector3.up * 20f), Vector3.down);
        RaycastHit hit = new RaycastHit();

        if (gg_IsHuman && !myAnim)
        {
            myAnim = GetComponentInChildren<Animator>();
        }

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, mngr.GloballyAllowedLayersForObjects))
        {
            if (hit.collider)
            {
                transform.position = hit.point;
            }
        }

        if (gg_IsHuman && myAnim)
        {
            if (transform.position.y > mngr.ss_WaterObjects[0].transform.position.y)
            {
                myAnim.SetBool("inWater", false);
            }
            else
            {
                myAnim.SetBool("inWater", true);
            }
        }

        // Re-enabling also resets the wander anchor to the snapped position and plays the
        // placement animation.
        GG_EnableCollider();
    }

    public void GG_Selecting()
    {
        if (name.Contains("Fluid"))
        {
            return;
        }

        // selected is set inside the coroutine, so a second call while bouncing does not start
        // another.
        if (!selected)
        {
            StartCoroutine(Selecting());
        }
    }

    public void GG_Deselecting()
    {
        if (name.Contains("Fluid"))
        {
            return;
        }

        // Stops the bounce and also any wander delay or phase timer; the 5-second fallback covers
        // wandering, and phase 0 is restored below, with the unlock the phase timer would give.
        StopAllCoroutines();
        selected = false;
        // Undoes the bounce scaling from Selecting.
        transform.localScale = gg_StartingScale;

        if (gg_IsHuman)
        {
            if (!gg_HumanPhases[0].activeInHierarchy)
            {
                foreach (GameObject GO in gg_HumanPhases)
                {
                    GO.SetActive(false);
                }

                gg_HumanPhases[0].SetActive(true);
                alreadystarted = false;
            }
        }
    }

    public void GG_Delete()
    {
        if (gg_Fluid)
        {
            // Fluids are never destroyed; deleting one just restores its colliders without the
            // placement animation.
            GG_EnableCollider(false);
            return;
        }

        // Deselecting first keeps the manager from holding a reference to an object about to be
        // destroyed.
        if (mngr.Selected_GameObject == this)
        {
            mngr.OBJECTS_ObjectDeselectedEvent();
        }

        mngr.SCENARIO_CheckForTask();

        // The death particle instance is destroyed after 2 seconds; the object itself is destroyed
        // at the end of the frame.
        Destroy(Instantiate(Resources.Load("Particles/Death", typeof(GameObject)), transform.position, Quaternion.identity), 2); Destroy(gameObject);
    }

    private IEnumerator Selecting()
    {
        selected = true;
        // The bounce peaks 0.1 above the scale at selection time and falls back to the stored
        // starting scale, changing 3 units per second, e.g. from 1 to about 1.1 in roughly 0.033
        // s.
        float maxScale = transform.localScale.x + 0.1f;
        float currscale = transform.localScale.x;
        bool hophop = true;

        // Loops until GG_Deselecting stops all coroutines.
        while (true)
        {
            if (hophop)
            {
                if (currscale <= maxScale)
                {
                    currscale += Time.deltaTime * 3;
                }
                else
                {
                    hophop = false;
                }
            }
            else
            {
                if (currscale >= gg_StartingScale.x)
                {
                    currscale -= Time.deltaTime * 3;
                }
                else
                {
                    hophop = true;
                }
            }

            // Scale is applied uniformly from the x value, so non-uniform starting scales become
            // uniform while selected.
            transform.localScale = new Vector3(currscale, currscale, currscale);
            yield return new WaitForEndOfFrame();
        }
    }
}
