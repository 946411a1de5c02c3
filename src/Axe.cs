/*
 * Runs the melee swing for the owning player: a mouse press starts the Fire coroutine, which plays
 * the swing animations and a sound and mirrors them on other clients through StartFire. Halfway
 * through the clip it casts a ray from the first-person camera to apply damage and spawn an impact
 * effect. FireNaw and fireTime keep one swing from overlapping the next.
 */
using UnityEngine;
using System.Collections;

public class Axe : MonoBehaviour
{
    public Animator anim;
    public Animator firstAnim;
    public Mobile mobile;
    public AnimationClip fire;
    bool FireNaw;
    public WeaponType Type;

    public float Radius = 1.5f;
    Transform tr;
    public LayerMask mask;
    Vector3 myPos;
    Vector3 forward;
    float angle;
    public float Damage;
    public float WeaponDamageByUse = 4;
    public AudioClip[] AttackClips;
    public AudioSource Source;
    PhotonView View;
    bool InNetwork;
    Terrain t;
    public bool NeedWood;
    public Weapons weapons;
    public Transform FirstCam;

    public GameObject[] Blood;
    public GameObject Default;

    void Start()
    {
        // In a room only the owning client keeps this component enabled, so input and hit tests
        // run once per player.
        InNetwork = Virtual.InNetwork();
        View = GetComponent<PhotonView>();
        if (InNetwork)
        {
            enabled = View.isMine;
        }
        tr = transform;
    }

    float fireTime;
    void Update()
    {
        // fireTime is a fallback that clears FireNaw if the coroutine never reaches its own reset;
        // it expires one second after the clip would end.
        if (FireNaw)
        {
            if(fireTime < Time.timeSinceLevelLoad)
            FireNaw = false;
        }


        if (!FireNaw && mobile.GetKey(KeyCode.Mouse0))
        {
            FireNaw = true;
            StartCoroutine("Fire");
        }
    }

    void LateUpdate()
    {
        float h = mobile.Move.x;
        float v = mobile.Move.y;
        if (mobile.GetKey(KeyCode.LeftShift))
        {
            // Holding LeftShift raises SpeedY by one, so full forward input of 1 becomes 2.
            v++;
        }
        firstAnim.SetFloat("SpeedY", v);
    }

    public AudioClip[] HitedClips;

    void HitedPlay()
    {
        Source.PlayOneShot(HitedClips[Random.Range(0, HitedClips.Length)]);
    }

    IEnumerator Fire()
    {
        fireTime = Time.timeSinceLevelLoad + fire.length + 1.0f;
        FireNaw = true;
        anim.SetTrigger("Fire");
        // The index is drawn before the length check; Random.Range(0, 0) returns 0, and the clip
        // plays only when the array is non-empty.
        int clip = Random.Range(0, AttackClips.Length);
        if(InNetwork)
        View.RPC("StartFire", PhotonTargets.Others, clip);
        firstAnim.SetTrigger("Fire");
        if(AttackClips.Length > 0)
        Source.PlayOneShot(AttackClips[clip]);
        yield return new WaitForSeconds(fire.length / 2);
        myPos = tr.position;
        forward = tr.forward;
        bool hited = false;
        Collider col = null;
            
            RaycastHit hit;
            // The hit test is a ray of length Radius from FirstCam, not the sphere drawn in
            // OnDrawGizmos.
            if (Physics.Raycast(FirstCam.position, FirstCam.forward, out hit, Radius))
            {
                HitedPlay();
                col = hit.collider;
                MainHealth health = hit.collider.GetComponent<MainHealth>();
                MeshRenderer render = hit.collider.GetComponent<MeshRenderer>();
                ToAI toai = hit.collider.GetComponent<ToAI>();
                DamageRegion dr = hit.collider.GetComponent<DamageRegion>();
                GameObject spawnobject = Default;
                bool Playered = false;
                // Checks run in a fixed priority: DamageRegion, then MainHealth, then a plain
                // MeshRenderer, which takes no damage but keeps the Default effect, then ToAI.
                if (dr)
                {
                    dr.FlamethrowerDMG(Damage);
                }
                else if (health)
                {
                    spawnobject = Blood[Random.Range(0, Blood.Length)];
                    if (!Virtual.inNetwork)
                        health.ApplyDamage(Damage, false);
                    else
                        health.View.RPC("MPApplyDamage", PhotonTargets.All, Damage, false, View.owner, weapons.curWeapon);
                    Playered = true;
                }
                else if (render)
                {
                }
                else if (toai)
                {
                    toai.ApplyDamage(Damage);
                    Playered = true;
                }

                // With Where.Local, Virtual.Instantiate network-instantiates the effect in a room,
                // so every client sees it.
                Virtual.Instantiate(spawnobject, hit.point, Quaternion.FromToRotation(Vector3.up, hit.normal), Where.Local);
                if (Playered)
                    if (!Virtual.inNetwork || View.isMine)
                        Virtual.Weapons.WasHited();
            }
        yield return new WaitForSeconds(fire.length / 2);
        FireNaw = false;
    }

    [PunRPC]
    void StartFire(int id)
    {
        // Remote copies replay the swing with the sender's clip index and always play a hit sound,
        // whether or not the swing hit anything.
        anim.SetTrigger("Fire");
        if(AttackClips.Length > 0)
        Source.PlayOneShot(AttackClips[id]);
        HitedPlay();
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius); 
    }
}
