/*
 * Runs a tower that shoots enemies with a beam, using an Idle, Attack and Die state machine. Start
 * reads hp, damage and shoot delay from the game settings, then enables the blue or red skin and
 * its beam parts before entering Idle. While Idle, the tower takes as its target the first
 * non-trigger collider whose root carries a z_Damagable of another team, and it fires until that
 * target is gone or dead. Kill leads to Die, which stops firing and removes the tower's colliders.
 */
using DordeVo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class z_Tower : z_Damagable
{
    z_GameSettings gameSettings;
    z_Damagable target;
    public float damage;

    public float shootDelay = 1;

    public new Collider collider;

    public Material damagedMaterial;
    public Material cachedMaterial;

    z_SpritesContainer spriteContainer;

    public GameObject skinBlue;
    public GameObject skinRed;

    public AudioSource punchSource;
    public AudioSource deathSource;

    public Animator anim;

    public LineRenderer[] lines;
    public Transform lineTopPosition;
    public GameObject[] crystalGlows;

    public LineRenderer line;
    public Transform[] lineEnds;
    public Transform lineEnd;
    public GameObject crystalGlow;

    float zOffset = .31f;

    public bool main;

    public z_FlyingText flyingTextBlue;

    StateMachine<States> fsm;

    void Start ()
    {
        gameSettings = z_GameManager.instance.gameSettings;
        hp = gameSettings.towerHp;
        if (main) {
            damage = gameSettings.towerMainDamage;
        } else {
            damage = gameSettings.towerDamage;
        }
        shootDelay = gameSettings.towerShootDelay;
        // Index 0 of lines, crystalGlows and lineEnds belongs to the blue skin and index 1 to the
        // red one; any team other than Blue gets red.
        if (team == Team.Blue) {
            skinBlue.SetActive(true);
            anim = skinBlue.GetComponent<Animator>();
            line = lines[0];
            crystalGlow = crystalGlows[0];
            lineEnd = lineEnds[0];
        } else {
            skinRed.SetActive(true);
            anim = skinRed.GetComponent<Animator>();
            line = lines[1];
            crystalGlow = crystalGlows[1];
            lineEnd = lineEnds[1];
        }

        // This replaces any Inspector value, so the beam always starts at the active skin's
        // crystal glow.
        lineTopPosition = crystalGlow.transform;

        spriteContainer = anim.GetComponent<z_SpritesContainer>();
        cachedMaterial = spriteContainer.sprites[0].sharedMaterial;

        punchSource.volume = gameSettings.soundVolume;
        deathSource.volume = gameSettings.soundVolume;

        // fsm must exist before Damage or Kill is called, because Kill changes its state.
        fsm = StateMachine <States>.Initialize(this);
        fsm.ChangeState(States.Idle);
    }

    /// <summary>
    /// Nothing in this class calls this directly; fsm reaches it while Idle is active. The
    /// component is looked up on the root object, so a hit on a child collider still finds its
    /// owner.
    /// </summary>
    void Idle_OnTriggerStay (Collider col)
    {
        if (col.isTrigger) return;

        z_Damagable enemy = col.transform.root.GetComponent<z_Damagable>();

        if (enemy != null && enemy.team != this.team) {
            target = enemy;
            fsm.ChangeState(States.Attack);
        }
    }

    void Attack_Enter ()
    {
        // Stopping first keeps a re-entry into Attack from running two firing loops. The string
        // forms of StartCoroutine and StopCoroutine have to be used together.
        StopCoroutine("Attack");
        StartCoroutine("Attack");
    }

    /// <summary>
    /// Each round deals the damage at once, shows the beam for 0.2 s while it tracks the target,
    /// hides it and then waits shootDelay. With shootDelay 1, a living target is hit about every
    /// 1.2 s.
    /// </summary>
    IEnumerator Attack ()
    {
        while (target != null && target.hp > 0) {
            float shootTime = .2f;
            target.Damage(damage);
            line.enabled = true;
            lineEnd.gameObject.SetActive(true);
            crystalGlow.SetActive(true);
            if (!z_GameManager.instance.muteSound) {
                punchSource.Play();                
            }
            while (shootTime > 0) {
                line.SetPosition(0, lineTopPosition.position);
                var temp = target.transform.position;
                var pos1 = lineEnd.transform.position;
                var pos2 = lineTopPosition.position;
                // The target point and the beam top both take lineEnd's height, so the end marker
                // turns toward pos2 on a horizontal line.
                temp.y = pos2.y = pos1.y;
                var endPoint = temp + new Vector3(0, 0, zOffset);
                line.SetPosition(1, endPoint);
                lineEnd.position = endPoint;
                lineEnd.LookAt(pos2);
                shootTime -= Time.deltaTime;
                yield return null;
            }
            line.enabled = false;
            crystalGlow.SetActive(false);
            lineEnd.gameObject.SetActive(false);
            yield return new WaitForSeconds(shootDelay);
        }
        line.enabled = false;
        crystalGlow.SetActive(false);
        lineEnd.gameObject.SetActive(false);
    }

    void Attack_Update ()
    {
        // Going back to Idle lets the trigger check choose a new target.
        if (target == null || target.hp <= 0) {
            fsm.ChangeState(States.Idle);
        }
    }

    void Attack_Exit ()
    {

    }

    void Die_Enter ()
    {
        // The beam is hidden here because a coroutine stopped this way never reaches its own
        // cleanup.
        StopCoroutine("Attack");
        line.enabled = false;
        lineEnd.gameObject.SetActive(false);
        crystalGlow.SetActive(false);
        hp = 0;
        if (!z_GameManager.instance.muteSound) {
            deathSource.Play();
        }
        
        anim.SetTrigger("Die");
        Destroy(collider);
        Destroy(GetComponent<NavMeshObstacle>());
        Destroy(GetComponent<SphereCollider>());
        // The Rigidbody is removed after one second; the other components go at once.
        Destroy(GetComponent<Rigidbody>(), 1);
    }

    /// <summary>
    /// A hit that brings hp to 0 shows no flash.
    /// </summary>
    public override void Damage (float d)
    {
        base.Damage(d);
        if (hp > 0) {
            StartCoroutine("DamageFlash");
        }
    }

    public override void Kill () {
        base.Kill();
        fsm.ChangeState(States.Die);
    }

    /// <summary>
    /// Fades each sprite's alpha from 1 to 0 over 20 s and then destroys the tower; 10 s in, alpha
    /// is 0.5.
    /// </summary>
    IEnumerator Decay ()
    {
        int currentAlpha = 1;
        float time = 20;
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
    /// Uses damagedMaterial for 0.05 s, restores the cached material and waits another 0.05 s; the
    /// loop runs once.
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

    public enum States {Idle, Attack, Die}
}
