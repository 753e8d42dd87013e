/*
 * Runs a unit that walks a lane, using a Walk, Attack and Die state machine. Awake copies the
 * stats for all levels from the game settings. Init then chooses damage, hp and speed for the
 * unit's level, creates a level label, and picks the team's road and skin. Start calls Init itself
 * if nothing else has. The unit follows road points by NavMesh, and contact with an enemy switches
 * it to chasing that enemy until the enemy is null or dead. Kill leads to Die, which reports the
 * death, removes the unit's physics and fades the body.
 */
using DordeVo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

public class z_Unit : z_Damagable
{
    z_GameSettings gameSettings;
    /// <summary>
    /// Index into roadPoints of the point the unit is heading for; it starts at 0.
    /// </summary>
    int currentPoint;
    Transform currentTransform;
    List<Transform> roadPoints;
    public int level;

    public Animator anim;

    NavMeshAgent agent;

    z_Damagable target;

    public float damage;
    public float damageOne;
    public float damageTwo;
    public float damageThree;

    public float healthOne;
    public float healthTwo;
    public float healthThree;

    public float speedOne;
    public float speedTwo;
    public float speedThree;
    public float[] animSpeeds;

    public float finalSpeed;

    public new Collider collider;

    /// <summary>
    /// Euler angles forced onto the sprite object every LateUpdate while the unit is alive.
    /// </summary>
    Vector3 lockAngle = new Vector3(-90, -90, -90);
    Vector3 defaultScale = new Vector3(1, 1, 1);
    Vector3 invertedScale = new Vector3(-1, 1, 1);

    public GameObject redOne;
    public GameObject redTwo;
    public GameObject redThree;
    public GameObject blueOne;
    public GameObject blueTwo;
    public GameObject blueThree;

    public float dist;

    public Material damagedMaterial;
    public Material cachedMaterial;

    z_SpritesContainer spriteContainer;

    public AudioSource punchSource;
    public AudioSource deathSource;

    public AudioClip[] punchClips;
    public AudioClip[] deathClips;
    public AudioClip[] spawnClips;

    public z_FlyingText flyingTextBlue;
    public z_FlyingText flyingTextRed;

    /// <summary>
    /// Set by Init so that Start does not run it a second time.
    /// </summary>
    bool initialized = false;

    StateMachine<States> fsm;

    /// <summary>
    /// Awake runs during Instantiate, before a spawner can call Init, so the per-level fields are
    /// already filled when Init reads them.
    /// </summary>
    private void Awake ()
    {
        gameSettings = z_GameManager.instance.gameSettings;
        damageOne = gameSettings.unitDamage1;
        damageTwo = gameSettings.unitDamage2;
        damageThree = gameSettings.unitDamage3;

        healthOne = gameSettings.unitHealth1;
        healthTwo = gameSettings.unitHealth2;
        healthThree = gameSettings.unitHealth3;

        speedOne = gameSettings.unitSpeed1;
        speedTwo = gameSettings.unitSpeed2;
        speedThree = gameSettings.unitSpeed3;

        punchSource.volume = gameSettings.soundVolume;
        deathSource.volume = gameSettings.soundVolume;

        animSpeeds = gameSettings.unitAnimSpeeds;
    }

    void Start ()
    {
        // Units that never got an Init call use the lane, team and level they already have.
        if (!initialized) {
            Init(this.lane, this.team, this.level);
        }

        // roadPoints is set only in Init, and only for lanes Top, Middle or Bottom and teams Red
        // or Blue.
        currentTransform = roadPoints[currentPoint];
        agent = GetComponent<NavMeshAgent>();
        agent.speed = finalSpeed;

        spriteContainer = anim.GetComponent<z_SpritesContainer>();
        cachedMaterial = spriteContainer.sprites[0].sharedMaterial;

        // deathSource also plays the spawn sound. level must be at least 1 here (level 0 would
        // give index -1).
        deathSource.clip = spawnClips[level - 1];
        if (!z_GameManager.instance.muteSound) {
            deathSource.Play();            
        }

        anim.speed = animSpeeds[level - 1];

        StartCoroutine("Appear");

        fsm = StateMachine <States>.Initialize(this);
        fsm.ChangeState(States.Walk);
    }

    /// <summary>
    /// Fades alpha from 0 to 1 over 0.3 s; at 0.15 s alpha is 0.5. The last loop pins the sprites
    /// at full opacity.
    /// </summary>
    IEnumerator Appear ()
    {
        int currentAlpha = 0;
        float time = .3f;
        float t = 0f;
        while (t < 1f) {
            t += Time.deltaTime / time;
            var temp = Mathf.Lerp(currentAlpha, 1, t);
            foreach (var item in spriteContainer.sprites)
            {
                item.color = new Color(1, 1, 1, temp);
            }
            yield return null;
        }
        foreach (var item in spriteContainer.sprites)
        {
            item.color = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Must run after Awake. A level outside 1 to 3 leaves damage, hp, speed, the punch clip and
    /// the skin unchanged. Red units use the ...Reversed road lists and blue units use the forward
    /// ones.
    /// </summary>
    public void Init (Lane l, Team t, int lvl)
    {
        lane = l;
        team = t;
        level = lvl;

        if (level == 1) {
            damage = damageOne;
            hp = healthOne;
            finalSpeed = speedOne;
            punchSource.clip = punchClips[0];
        } else if (level == 2) {
            damage = damageTwo;
            hp = healthTwo;
            finalSpeed = speedTwo;
            punchSource.clip = punchClips[1];
        } else if (level == 3) {
            damage = damageThree;
            hp = healthThree;
            finalSpeed = speedThree;
            punchSource.clip = punchClips[2];
        }

        z_FlyingText flyingText;

        if (team == Team.Red) {
            flyingText = Instantiate(flyingTextRed);
        } else {
            flyingText = Instantiate(flyingTextBlue);
        }

        flyingText.transform.SetParent(z_Canvas.instance.transform);
        flyingText.transform.localScale = Vector3.one;
        flyingText.startWorldPosition = transform.position + new Vector3(0, 0, 1);
        flyingText.text = "LVL" + level.ToString();

        if (team == Team.Red) {

            if (lane == Lane.Top) {
                this.roadPoints = z_GameManager.instance.topLineReversed;
            } else if (lane == Lane.Middle) {
                this.roadPoints = z_GameManager.instance.middleLineReversed;
            } else if (lane == Lane.Bottom) {
                this.roadPoints = z_GameManager.instance.bottomLineReversed;
            }

            if (level == 1) {
                redOne.SetActive(true);
                anim = redOne.GetComponent<Animator>();
            } else if (level == 2) {
                redTwo.SetActive(true);
                anim = redTwo.GetComponent<Animator>();
            } else if (level == 3) {
                redThree.SetActive(true);
                anim = redThree.GetComponent<Animator>();
            }
            
        } else if (team == Team.Blue) {

            if (lane == Lane.Top) {
                this.roadPoints = z_GameManager.instance.topLine;
            } else if (lane == Lane.Middle) {
                this.roadPoints = z_GameManager.instance.middleLine;
            } else if (lane == Lane.Bottom) {
                this.roadPoints = z_GameManager.instance.bottomLine;
            }

            if (level == 1) {
                blueOne.SetActive(true);
                anim = blueOne.GetComponent<Animator>();
            } else if (level == 2) {
                blueTwo.SetActive(true);
                anim = blueTwo.GetComponent<Animator>();
            } else if (level == 3) {
                blueThree.SetActive(true);
                anim = blueThree.GetComponent<Animator>();
            }

        }

        initialized = true;

    }

    void Walk_Enter ()
    {
        anim.SetBool("Walk", true);
        anim.SetBool("Attack", false);
        agent.isStopped = false;
    }

    /// <summary>
    /// The destination is refreshed every frame. Within 0.5 units (squared distance below 0.25) the
    /// unit moves on to the next point. From index 8 on it stops moving on, so each road needs at
    /// least nine points.
    /// </summary>
    void Walk_Update ()
    {
        agent.SetDestination(currentTransform.position);
        if (currentPoint < 8) {
            dist = (transform.position - currentTransform.position).sqrMagnitude;
            if (dist < .25f) {
                NextPoint();
            }
        }
    }

    void Attack_Enter ()
    {
        anim.SetBool("Walk", false);
        anim.SetBool("Attack", true);
    }

    void Attack_Update ()
    {
        if (target == null || target.hp <= 0) {
            fsm.ChangeState(States.Walk);
        } else {
            agent.SetDestination(target.transform.position);
        }
    }

    /// <summary>
    /// fsm reaches this only while the unit is walking. Trigger colliders are ignored, and the
    /// owner is looked up on the collider's root object.
    /// </summary>
    void Walk_OnTriggerStay (Collider col)
    {
        if (col.isTrigger) return;

        z_Damagable enemy = col.transform.root.GetComponent<z_Damagable>();

        if (enemy != null && enemy.team != this.team) {
            target = enemy;
            fsm.ChangeState(States.Attack);
        }
    }

    /// <summary>
    /// Reports the team and level to the game manager, then removes the colliders and the agent so
    /// the body no longer collides with anything.
    /// </summary>
    void Die_Enter ()
    {
        hp = 0;
        z_GameManager.instance.Kill(this.team, this.level);
        PlayDeath();
        anim.SetTrigger("Die");
        Destroy(anim.GetComponent<G51_SortByAxes>());
        // The sorting component is removed and the body gets a fixed sorting order of -925.
        anim.GetComponent<SortingGroup>().sortingOrder = -925;
        Destroy(collider);
        Destroy(agent);
        Destroy(GetComponent<SphereCollider>());
        Destroy(GetComponent<Rigidbody>(), 1);
        // Stopping Appear keeps it from overwriting the alpha that Decay sets.
        StopCoroutine("Appear");

        StartCoroutine("Decay");
    }

    /// <summary>
    /// Fades alpha from 1 to 0 over 60 s (0.5 at 30 s), then destroys the unit.
    /// </summary>
    IEnumerator Decay ()
    {
        int currentAlpha = 1;
        float time = 60;
        float t = 0f;
        while (t < 1f) {
            t += Time.deltaTime / time;
            var temp = Mathf.Lerp(currentAlpha, 0, t);
            foreach (var item in spriteContainer.sprites)
            {
                item.color = new Color(1, 1, 1, temp);
            }
            yield return null;
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Has no bounds check; Walk_Update stops calling it once currentPoint reaches 8.
    /// </summary>
    void NextPoint ()
    {
        currentPoint += 1;
        currentTransform = roadPoints[currentPoint];
    }

    void LateUpdate ()
    {
        if (fsm.State != States.Die) {
            anim.transform.eulerAngles = lockAngle;

            // A yaw between 0 and 180 degrees mirrors the sprite on x; any other heading uses
            // normal scale.
            if (transform.eulerAngles.y >= 0 && transform.eulerAngles.y <= 180) {
                anim.transform.localScale = invertedScale;
            } else {
                anim.transform.localScale = defaultScale;
            }
        }
    }

    /// <summary>
    /// Plays the punch and damages the current target, so target must be set before this runs.
    /// </summary>
    public void Attack ()
    {
        PlayPunch();
        target.Damage(damage);
    }

    public override void Damage (float d)
    {
        base.Damage(d);
        if (hp > 0) {
            StartCoroutine("DamageFlash");
        }
    }

    public override void Kill ()
    {
        base.Kill();
        fsm.ChangeState(States.Die);
    }

    void PlayPunch ()
    {
        if (!z_GameManager.instance.muteSound) {
            punchSource.Play();
        }
    }

    void PlayDeath ()
    {
        if (!z_GameManager.instance.muteSound) {
            // Picks a random clip for each death, and volume 1 replaces the soundVolume set in
            // Awake.
            deathSource.clip = deathClips[Random.Range(0, deathClips.Length)];
            deathSource.volume = 1;
            deathSource.Play();
        }
    }

    /// <summary>
    /// Uses damagedMaterial for 0.05 s, then the cached material, followed by another 0.05 s wait.
    /// </summary>
    IEnumerator DamageFlash ()
    {
        float del = .05f;
        for (int i = 0; i < 1; i++)
        {
            foreach (var item in spriteContainer.sprites)
            {
                item.material = damagedMaterial;
            }
            yield return new WaitForSeconds(del);
            foreach (var item in spriteContainer.sprites)
            {
                item.material = cachedMaterial;
            }
            yield return new WaitForSeconds(del);
        }
    }

    public enum States { Walk, Attack, Die }
}
