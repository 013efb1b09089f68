/*
 * Drives a falling meteor and deletes objects struck by particles. MeteorLogic moves straight down
 * at 10 units per second while sphere-casting below itself. Once the cast hits, it deletes
 * GenericObject roots at and around the impact, detaches its impact effect, then lowers the hit
 * terrain each frame for 3 seconds before destroying itself. The big variant detects hits farther
 * away, spins differently, and also clears every GenericObject in the scene along with the volume
 * fog. ParticleCollisionReceiver deletes its root GenericObject when a particle collides with it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Valve.VR;
using VRTK;
using MD_Plugin;

public class MeteorLogic : MonoBehaviour
{
    /// <summary>
    /// hitted switches Update from falling to impact handling; proceed limits the one-time impact
    /// work to the first frame after the hit.
    /// </summary>
    bool hitted;
    Vector3 hitpoint;
    GameObject hitObject;
    bool proceed;
    float timertodestroy, timertolive;
    public bool imBigOne;

    // Use this for initialization
    void Start()
    {
        GetComponentInChildren<TrailRenderer>().Clear();
    }

    // Update is called once per frame
    void Update()
    {
        if (!hitted) //discovering collision with the terrain sculpting collider
        {
            Ray ray = new Ray(transform.position, Vector3.down);
            RaycastHit hitInfo;
            hitInfo = new RaycastHit();
            // With a sphere of radius 1, a hit registers when a collider lies within this distance
            // below; the big meteor uses 5 so it triggers earlier.
            float castDistance = 0.3f; //<--change that carefully
            if (imBigOne)
            {
                castDistance = 5f;
            }
            if (Physics.SphereCast(ray, 1f, out hitInfo, castDistance))
            {
                if (hitInfo.collider)
                {
                    hitpoint = hitInfo.point;
                    hitObject = hitInfo.transform.gameObject;
                    hitted = true;
                }
            }
            if (!imBigOne)
            {
                transform.position += Vector3.down * Time.deltaTime * 10;
                transform.Rotate(2, 2, 2);
            }
            else
            {
                transform.position += Vector3.down * Time.deltaTime * 10;
                transform.Rotate(1, 0, 1);
            }
        }
        else
        {
            // Impact effects run once. The first child (the impact) is shown, detached and kept
            // alive for 5 seconds; the child that then comes first (the meteor's rock) is hidden,
            // and the root object of every GenericObject within the sphere cast is deleted.
            if (!proceed)
            {
                if (hitObject && hitObject.transform.root.GetComponent<GenericObject>())
                {
                    hitObject.transform.root.GetComponent<GenericObject>().GG_Delete();
                }
                Destroy(transform.GetChild(0).transform.gameObject, 5);
                transform.GetChild(0).gameObject.SetActive(true);
                transform.GetChild(0).transform.rotation = Quaternion.identity;
                transform.GetChild(0).transform.position += Vector3.down * 1f;
                transform.GetChild(0).transform.parent = null;
                transform.GetChild(0).GetComponent<Renderer>().enabled = false;
                GetComponent<AudioSource>().enabled = false;

                Ray impactRay = new Ray(transform.position, transform.up);
                // The radius is twice the scale's length, e.g. about 3.46 for scale (1,1,1); with
                // no distance given, the cast runs without limit along transform.up.
                RaycastHit[] hits = Physics.SphereCastAll(impactRay, transform.localScale.magnitude * 2);
                foreach (RaycastHit a in hits)
                {
                    if (a.collider)
                    {
                        if (a.collider.transform.root.GetComponent<GenericObject>())
                        {
                            a.collider.transform.root.GetComponent<GenericObject>().GG_Delete();
                        }
                    }
                }
                proceed = true;

                if (hitObject && hitObject.GetComponent<MDM_SculptingPro>())
                {
                    hitObject.GetComponent<MDM_SculptingPro>().SS_CallRefreshMeshColliderCorout();
                }

                if (imBigOne)
                {
                    GenericObject[] allObjects = (GenericObject[])FindObjectsOfType(typeof(GenericObject));
                    foreach (GenericObject genobj in allObjects)
                    {
                        genobj.GG_Delete();
                    }
                    GameManager gmmngr = (GameManager)FindObjectOfType(typeof(GameManager));
                    gmmngr.Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility = 0;
                    gmmngr.Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage = 0;

                }
            }
            //decreasing the terrain AFTER the impact
            timertodestroy += Time.deltaTime;
            if (hitObject && hitObject.GetComponent<MDM_SculptingPro>())
            {
                // Runs every frame for 3 seconds, with a radius of 40 times the scale's length,
                // about 69 for unit scale.
                hitObject.GetComponent<MDM_SculptingPro>().SS_Funct_DoSculpting(hitpoint,
                      Vector3.down, transform.localScale.magnitude * 40f, 10, MDM_SculptingPro.SS_State_Internal.Lower);
            }
            if (timertodestroy > 3)
            {
                Destroy(gameObject);
            }
        }
        timertolive += Time.deltaTime;
        // Counts in both phases, so a meteor that never hits is removed after 15 seconds, about
        // 150 units of fall.
        if (timertolive > 15)
        {
            Destroy(gameObject);
        }
    }
}

public class ParticleCollisionReceiver : MonoBehaviour
{

    void OnParticleCollision(GameObject other)
    {
        // The root must carry a GenericObject; otherwise GetComponent returns null and this call
        // throws.
        transform.root.GetComponent<GenericObject>().GG_Delete();
    }

}
