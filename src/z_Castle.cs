/*
 * Runs one side's castle: its hit points, the lane its next unit goes to, and a charge-and-release
 * attack. Holding the charge input calls ChargeStart, which shows chargeBar; while charging,
 * SliderCheck sets goodAim whenever the bar value sits between 0.42 and 0.58, and LeftEdge raises
 * chargeLevel up to 3. Releasing calls ChargeStop, which spawns a unit of that level in the
 * current lane on a good aim and otherwise hurts this castle through ChargeFail; a cooldown keyed
 * to the level follows either way. Damage lowers hp, updates the slider and at zero calls Kill,
 * which reports to z_GameManager. An AI castle drives the same methods from the AI_Logic coroutine
 * instead of input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class z_Castle : MonoBehaviour
{
    z_GameSettings gameSettings;

    public bool ai;

    public float hp = 1000;
    /// <summary>
    /// Lane index 0, 1 or 2; it indexes spawns and lanePickers and is cast to Lane when spawning.
    /// </summary>
    public int currentLane = 1;

    bool dead;

    public float startHp;

    public GameObject unitPrefab;
    public Team team;
    public Transform[] spawns;
    /// <summary>
    /// Charge level from 1 to 3; chargeLevel - 1 selects the damagePerStage and cooldownTimes
    /// entries.
    /// </summary>
    int chargeLevel = 1;

    public G51_HpSlider slider;
    public GameObject[] lanePickers;
    public G51_RadialBar chargeBar;
    /// <summary>
    /// Recomputed every frame while charging, so ChargeStop reads the result of the last
    /// SliderCheck.
    /// </summary>
    bool goodAim;
    public SpriteRenderer[] crystalSprites;
    public Material damagedMaterial;
    Material cachedMaterial;
    public bool charging;
    /// <summary>
    /// Stays false for three frames after ChargeStart, so LeftEdge calls in that span are ignored.
    /// </summary>
    bool leftPossible;
    public float[] cooldownTimes;
    public Image cooldownFill;
    public Button cooldownButton;
    public Button[] arrowButtons;
    Color cachedColor;

    /// <summary>
    /// While true, ChargeStart and ChargeStop both return at once.
    /// </summary>
    bool cooldown;
    public GameObject[] damageBoxes;

    public Vector2 aiWaitRange;
    public float[] aiLevelProbabilities;

    public float[] damagePerStage;

    void Start()
    {
        // Relies on z_GameManager.instance having been set in its Awake; the values copied from
        // the settings overwrite whatever the inspector held.
        gameSettings = z_GameManager.instance.gameSettings;

        hp = gameSettings.castleHp;
        damagePerStage = gameSettings.failDamagedLevels;
        cooldownTimes = gameSettings.cooldownDelays;
        aiWaitRange = gameSettings.aiWaitRange;
        aiLevelProbabilities = gameSettings.aiLevelProbabilities;

        cachedColor = cooldownFill.color;
        // White at 0.9 alpha marks the ready state; cachedColor is the colour shown while cooling
        // down.
        cooldownFill.color = new Color(1, 1, 1, 0.9f);
        startHp = hp;

        // The first crystal's material is what DamageFlash puts back after showing
        // damagedMaterial.
        cachedMaterial = crystalSprites[0].sharedMaterial;
        slider.value = 1f;

        chargeBar.gameObject.SetActive(false);
        SetLanePicker();
    }
    public void Init()
    {
        // AI castles hide their lane arrows and stop the cooldown button from taking pointer hits
        // before AI_Logic starts; human castles need nothing here.
        if (ai)
        {
            foreach (Button button in arrowButtons)
            {
                button.gameObject.SetActive(false);
            }

            cooldownButton.GetComponent<NonDrawingGraphic>().raycastTarget = false;

            StartCoroutine("AI_Logic");
        }
    }
    public void SpawnUnit()
    {
        // The unit appears at the current lane's spawn point and is told its lane, team and the
        // charge level reached.
        GameObject go = Instantiate(unitPrefab, spawns[currentLane].transform.position, spawns[currentLane].transform.rotation);
        z_Unit unit = go.GetComponent<z_Unit>();
        unit.Init((Lane)currentLane, team, chargeLevel);
    }
    /// <summary>
    /// Shows only the current lane's marker and disables the arrow that would leave the 0..2 range:
    /// arrow 0 is off on lane 0, arrow 1 is off on lane 2.
    /// </summary>
    public void SetLanePicker()
    {
        foreach (GameObject lanePicker in lanePickers)
        {
            lanePicker.SetActive(false);
        }
        lanePickers[currentLane].SetActive(true);

        if (currentLane == 1)
        {
            arrowButtons[0].interactable = true;
            arrowButtons[1].interactable = true;
        }
        else if (currentLane == 0)
        {
            arrowButtons[0].interactable = false;
            arrowButtons[1].interactable = true;
        }
        else if (currentLane == 2)
        {
            arrowButtons[0].interactable = true;
            arrowButtons[1].interactable = false;
        }
    }
    /// <summary>
    /// Same as SetLanePicker() but first sets currentLane without clamping, so an id outside
    /// lanePickers throws.
    /// </summary>
    public void SetLanePicker(int id)
    {
        currentLane = id;

        foreach (GameObject lanePicker in lanePickers)
        {
            lanePicker.SetActive(false);
        }
        lanePickers[currentLane].SetActive(true);

        if (currentLane == 1)
        {
            arrowButtons[0].interactable = true;
            arrowButtons[1].interactable = true;
        }
        else if (currentLane == 0)
        {
            arrowButtons[0].interactable = false;
            arrowButtons[1].interactable = true;
        }
        else if (currentLane == 2)
        {
            arrowButtons[0].interactable = true;
            arrowButtons[1].interactable = false;
        }
    }
    public void LaneLeft()
    {
        // Clamped: at lane 0 the lane stays put, but the picker is still refreshed.
        if (currentLane != 0)
        {
            currentLane -= 1;
        }   
        
        SetLanePicker();
    }
    public void LaneRight()
    {
        if (currentLane != 2)
        {
            currentLane += 1;
        }

        SetLanePicker();
    }
    /// <summary>
    /// Each accepted call raises the level and resets the bar to the new stage (level 2 resets it
    /// to 1); a call at level 3 fails the charge instead.
    /// </summary>
    public void LeftEdge()
    {
        if (!leftPossible)
            return;

        if (chargeLevel < 3)
        {
            chargeLevel += 1;
            chargeBar.Reset(chargeLevel - 1);
        }
        else
        {
            ChargeFail();
        }
    }
    public void RightEdge()
    {

    }
    void Update()
    {
        // Runs before the ai early return, so AI castles also keep goodAim current.
        if (charging)
        {
            SliderCheck();
        }

        if (ai)
        {
            return;
        }

        if (team == Team.Blue)
        {
            // GetKey fires on every held frame, but ChargeStart returns while charging or cooling
            // down, so a key held through the cooldown starts a new charge as soon as it ends.
            if (Input.GetKey(KeyCode.X))
            {
                ChargeStart();
            }
            if (Input.GetKeyUp(KeyCode.X))
            {
                ChargeStop();
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                LaneLeft();
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                LaneRight();
            }
        }
        else if (team == Team.Red)
        {
            if (Input.GetKey(KeyCode.Keypad0))
            {
                ChargeStart();
            }
            if (Input.GetKeyUp(KeyCode.Keypad0))
            {
                ChargeStop();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                LaneLeft();
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                LaneRight();
            }
        }
    }
    public void ChargeStart()
    {
        if (!z_GameManager.instance.active)
            return;

        if (charging || cooldown)
        {
            return;
        }

        charging = true;
        cooldownFill.gameObject.SetActive(false);

        leftPossible = false;
        chargeLevel = 1;
        goodAim = false;
        chargeBar.gameObject.SetActive(true);
        // The bar restarts at stage 0, and LeftEdge becomes possible three frames later.
        chargeBar.Reset(0);

        StartCoroutine("LeftPossible");
    }
    IEnumerator LeftPossible()
    {
        yield return null;
        yield return null;
        yield return null;
        leftPossible = true;
    }
    public void ChargeStop()
    {
        if (!z_GameManager.instance.active)
            return;

        if (!charging || cooldown)
        {
            return;
        }

        charging = false;
        leftPossible = false;
        
        // The cooldown length comes from the level reached, so level 2 uses cooldownTimes[1]; it
        // starts before the spawn-or-fail branch, so both outcomes share it.
        StartCoroutine("Cooldown", chargeLevel - 1);
        StopCoroutine("LeftPossible");
        StopCoroutine("Charge");

        if (goodAim)
        {
            SpawnUnit();

            chargeBar.gameObject.SetActive(false);
        }
        else
        {
            ChargeFail();
        }
    }
    IEnumerator Cooldown(int stage)
    {
        cooldownFill.gameObject.SetActive(true);
        cooldown = true;

        cooldownFill.color = cachedColor;
        cooldownButton.interactable = false;

        cooldownFill.fillAmount = 0;
        int currentFill = 0;

        // Fill rises from 0 to 1 over cooldownTimes[stage] scaled seconds: with a time of 2 at 30
        // fps and timeScale 1, each frame adds about 0.0167, so it takes about 60 frames. It
        // freezes while timeScale is 0, and a time of 0 makes t infinite, so the loop ends after
        // one frame.
        float time = cooldownTimes[stage];
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime / time;
            cooldownFill.fillAmount = Mathf.Lerp(currentFill, 1, t);
            yield return null;
        }

        cooldownFill.fillAmount = 1;

        cooldownFill.color = new Color(1, 1, 1, 0.9f);
        cooldownButton.interactable = true;

        cooldown = false;
    }
    public void ChargeFail()
    {
        charging = false;
        leftPossible = false;
        StopCoroutine("LeftPossible");
        chargeBar.gameObject.SetActive(false);
        // The penalty grows with the level reached: damagePerStage[0] at level 1, up to
        // damagePerStage[2] at level 3.
        Damage(damagePerStage[chargeLevel - 1]);
    }
    void SliderCheck()
    {
        // The window is the open interval 0.42 to 0.58 of the bar value, the middle 16 percent.
        if (chargeBar.value > 0.42f && chargeBar.value < 0.58f)
        {
            goodAim = true;
        }
        else
        {
            goodAim = false;
        }
    }
    public void Damage(float d)
    {
        // Ignored once the game is no longer active, so no damage lands after a castle has died.
        if (!z_GameManager.instance.active)
            return;

        hp -= d;
        // At or below zero the castle dies and no flash runs; hp may go negative.
        if (hp <= 0)
        {
            d = 0;
            Kill();
        }
        else
        {
            StartCoroutine("DamageFlash");
        }

        // The slider shows the remaining fraction, so 750 left of 1000 starting hp gives 0.75.
        slider.value = hp / startHp;
    }
    public void Kill()
    {
        // This guard keeps CastleDie from being reported twice.
        if (dead)
        {
            return;
        }
        dead = true;
        // Stopping the flash first keeps it from restoring cachedMaterial over the damaged look
        // applied next.
        StopCoroutine("DamageFlash");
        foreach (SpriteRenderer sprite in crystalSprites)
        {
            sprite.material = damagedMaterial;
        }
        foreach (GameObject box in damageBoxes)
        {
            Destroy(box);

        }
        z_GameManager.instance.CastleDie(this);
    }
    public void PlayExplosion()
    {
        // Plays the AudioSource on this castle unless sound is muted.
        if (!z_GameManager.instance.muteSound)
            GetComponent<AudioSource>().Play();
    }
    IEnumerator DamageFlash()
    {
        // One pass: damagedMaterial for 0.05 s, then cachedMaterial for 0.05 s, in scaled time, so
        // the flash holds while timeScale is 0.
        float del = 0.05f;
        for (int i = 0; i < 1; i++)
        {
            foreach (SpriteRenderer sprite in crystalSprites)
            {
                sprite.material = damagedMaterial;
                
            }
            yield return new WaitForSeconds(del);
            foreach (SpriteRenderer sprite in crystalSprites)
            {
                sprite.material = cachedMaterial;
            }
            yield return new WaitForSeconds(del);
        }
    }
    IEnumerator AI_Logic()
    {
        while (true)
        {
            // Integer Random.Range excludes the upper bound, giving lanes 0 to 2.
            currentLane = Random.Range(0, 3);

            SetLanePicker();
            ChargeStart();
            // Keeps the cooldown button non-interactive while the AI charges.
            cooldownButton.interactable = false;

            // Picks a target level from cumulative probabilities: with 0.5, 0.3 and 0.2, a draw of
            // 0.7 is above 0.5 but within 0.8, so it targets level 2.
            int desiredLevel = 0;
            float rand = Random.value;
            if (rand <= aiLevelProbabilities[0])
            {
                desiredLevel = 1;
            }
            else if (rand <= aiLevelProbabilities[0] + aiLevelProbabilities[1])
            {
                desiredLevel = 2;
            }
            else if (rand <= aiLevelProbabilities[0] + aiLevelProbabilities[1] + aiLevelProbabilities[2])
            {
                desiredLevel = 3;
            }
            
            // Checks once per frame and releases only when the bar is inside the aim window at the
            // target level.
            while (!goodAim || chargeLevel != desiredLevel)
            {
                yield return null;
            }
            ChargeStop();

            // Waits out the cooldown for the level reached, plus a random pause from aiWaitRange,
            // in scaled seconds, before the next attempt.
            yield return new WaitForSeconds(cooldownTimes[chargeLevel - 1] + 
                Random.Range(aiWaitRange.x, aiWaitRange.y));
        }
    }
}
