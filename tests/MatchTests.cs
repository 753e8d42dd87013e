/*
 * Plays matches through the Game helpers and checks castle, unit, tower and manager state. Each
 * test calls Game.Load first, which clears the player prefs and restarts the program, so every
 * test starts from a fresh scene. A test picks a mode with a "tap" command, then moves the match
 * on with "press", "release" and "wait". Several tests wait in 0.03-second steps until a bar value
 * or an hp changes, so they do not depend on exact timing. Blue is castles[0] and red is
 * castles[1] throughout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    [Fact]
    public void InOneVersusAiRedPlaysAloneWithItsControlsHidden()
    {
        z_GameManager gm = Game.Load();
        // The six-second wait gives the AI side time to act, so the unit checks below have
        // something to find.
        z_Castle red = gm.castles[1];
        Game.Run("tap Mode1vsAI", "wait 6");
        Assert.True(red.ai);
        // All three controls must be hidden on the AI side, and the next check also turns off the
        // cooldown button's raycast target, so it takes no taps.
        Assert.False(red.arrowButtons[0].gameObject.activeSelf || red.arrowButtons[1].gameObject.activeSelf || red.cooldownButton.gameObject.activeSelf);
        Assert.False(red.cooldownButton.GetComponent<NonDrawingGraphic>().raycastTarget);
        // In this mode the blue charge transform is expected to sit under an object named
        // BlueCorner.
        Assert.Equal("BlueCorner", gm.blueChargeTransform.parent.gameObject.name);
        Assert.Contains(Game.Units(), u => u.team == Team.Red);
        // Only red units may exist, because nobody plays blue in this run.
        Assert.DoesNotContain(Game.Units(), u => u.team == Team.Blue);
    }

    [Fact]
    public void AiVersusAiPlaysBothSidesAndTheSliderSetsTheTimeScale()
    {
        z_GameManager gm = Game.Load();
        // The slider command sets the scale to 2, and the label must show it with two decimals.
        Game.Run("tap AIvsAI", "slide TimeScale 2");
        Assert.True(gm.timeScaleSlider.activeSelf);
        Assert.Equal(2, Time.timeScale);
        Assert.Equal("Time scale: 2.00", gm.timeText.text);

        Game.Run("wait 3");
        Assert.Contains(Game.Units(), u => u.team == Team.Blue);
        Assert.Contains(Game.Units(), u => u.team == Team.Red);
        // Reset must return both Time.timeScale and timeSlider to 1. timeSlider is a different
        // member from the timeScaleSlider checked above.
        Game.Run("tap ResetTimeScale");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, gm.timeSlider.value);
    }

    [Fact]
    public void LaneKeysArrowsAndZonesMoveThePickerAndTheEndArrowTurnsOff()
    {
        z_GameManager gm = Game.Load();
        z_Castle blue = gm.castles[0], red = gm.castles[1];
        // W and BlueUp each move blue up one lane. Ending at lane 0 shows the picker for the top
        // lane is the only one shown, and the up arrow is disabled there.
        Game.Run("tap Mode1vs1", "tap W", "tap BlueUp");
        Assert.Equal(0, blue.currentLane);
        Assert.True(blue.lanePickers[0].activeSelf);
        Assert.False(blue.lanePickers[1].activeSelf);
        Assert.False(blue.arrowButtons[0].interactable);

        // Two downs reach lane 2, which disables the down arrow. A zone tap then jumps straight to
        // lane 1 without stepping.
        Game.Run("tap BlueDown", "tap S");
        Assert.Equal(2, blue.currentLane);
        Assert.False(blue.arrowButtons[1].interactable);
        Game.Run("tap BlueLane1");
        Assert.Equal(1, blue.currentLane);

        // Here DownArrow, RedUp and UpArrow steer red: one step down and two up end at the top
        // lane. RedLane2 then jumps to the bottom lane.
        Game.Run("tap DownArrow", "tap RedUp", "tap UpArrow");
        Assert.Equal(0, red.currentLane);
        Game.Run("tap RedLane2");
        Assert.Equal(2, red.currentLane);
    }

    [Fact]
    public void AReleaseInTheWindowSpawnsAUnitOfThatLevelAndTheCooldownBlocksCharging()
    {
        z_GameManager gm = Game.Load();
        z_Castle blue = gm.castles[0];
        // The loop waits until the bar passes 0.45, so the release falls in the window that gives
        // a level-1 unit.
        Game.Run("tap Mode1vs1", "press X");
        while (blue.chargeBar.value < 0.45f)
        {
            Game.Run("wait 0.03");
        }
        Game.Run("release X", "wait 0.5");
        // A good release spawns exactly one blue unit in the middle lane, shows "LVL1" as flying
        // text and costs the castle no hp.
        z_Unit unit = Assert.Single(Game.Units());
        Assert.Equal((Team.Blue, 1, Lane.Middle), (unit.team, unit.level, unit.lane));
        Assert.Contains(PlayerLoop.Live<z_FlyingText>(), t => t.GetComponent<Text>().text == "LVL1");
        Assert.Equal(gm.gameSettings.castleHp, blue.hp);

        // Straight after the spawn the cooldown is running, so X does not start a charge. After a
        // one-second wait the BlueCharge button charges again.
        Game.Run("press X", "wait 0.1");
        Assert.False(blue.charging);
        Game.Run("release X", "wait 1", "press BlueCharge", "wait 0.1");
        Assert.True(blue.charging);
        Game.Run("release BlueCharge");
    }

    [Fact]
    public void AMissOrAFourthEdgeCostsTheCastleTheFailDamageOfItsLevel()
    {
        z_GameManager gm = Game.Load();
        z_Castle blue = gm.castles[0];
        // The array is read at level minus one: an early miss at level 1 costs fail[0], and
        // running past the fourth edge at level 3 costs fail[2].
        float[] fail = gm.gameSettings.failDamagedLevels;
        // Releasing after 0.2 seconds misses the window. No unit spawns, and the private cooldown
        // flag, read by reflection through Game.Field, is set.
        Game.Run("tap Mode1vs1", "press X", "wait 0.2", "release X", "wait 0.1");
        Assert.Equal(gm.gameSettings.castleHp - fail[0], blue.hp);
        Assert.Empty(Game.Units());
        Assert.True(Game.Field<bool>(blue, "cooldown"));

        // Held on, the bar passes its left edge at levels 1 and 2, then a fourth edge at level 3.
        float hp = blue.hp;
        // The 1.5-second wait lets the cooldown end before X is held again until the hp drops.
        Game.Run("wait 1.5", "press X");
        while (blue.hp == hp)
        {
            Game.Run("wait 0.03");
        }
        Game.Run("release X");
        Assert.Equal(hp - fail[2], blue.hp);
        // The hp slider must show hp as a fraction of startHp.
        Assert.Equal(blue.hp / blue.startHp, blue.slider.value);
    }

    [Fact]
    public void UnitsWalkTheirLaneFightDieCountAKillAndFadeAway()
    {
        z_GameManager gm = Game.Load();
        Game.Run("tap Mode1vs1");
        // SpawnUnit is called directly to skip the charge window, one unit for each side.
        gm.castles[0].SpawnUnit();
        gm.castles[1].SpawnUnit();
        Game.Run("wait 1");
        z_Unit blue = Game.Units().Single(u => u.team == Team.Blue), red = Game.Units().Single(u => u.team == Team.Red);
        // After a second both units have moved inward past the bounds checked here, and blue walks
        // at z 0.
        Assert.True(blue.transform.position.x > -10 && red.transform.position.x < 10);
        Assert.Equal(0, blue.transform.position.z);

        bool flashed = false;
        // The fight is capped at 600 steps. The damaged-material flash is sampled every step, so a
        // flash seen in any single step counts.
        for (int frame = 0; frame < 600 && blue.hp > 0 && red.hp > 0; frame++)
        {
            Game.Run("wait 0.03");
            flashed |= blue.anim.GetComponent<SpriteRenderer>().material == blue.damagedMaterial;
        }
        z_Unit dead = blue.hp <= 0 ? blue : red;
        Assert.True(flashed);
        Assert.Equal(1, Game.Units().Count(u => u.hp <= 0));
        // The kill is credited on the other side's text: a dead blue unit updates killTextRed.
        Assert.Equal("KILLS: 1", (dead.team == Team.Blue ? gm.killTextRed : gm.killTextBlue)[0].text);
        Game.Run("wait 0.1");
        // Once dead, the unit's sorting order drops to -925, and the survivor's stays above it.
        Assert.Equal(-925, dead.anim.GetComponent<SortingGroup>().sortingOrder);
        Assert.True((blue.hp > 0 ? blue : red).anim.GetComponent<SortingGroup>().sortingOrder > -925);

        // After 61 more seconds the dead unit has been destroyed, which Unity's overloaded == null
        // reports.
        Game.Run("wait 61");
        Assert.True(dead == null);
    }

    [Fact]
    public void AChangeToTheCurrentStateDoesNothing()
    {
        z_GameManager gm = Game.Load();
        Game.Run("tap Mode1vs1");
        gm.castles[0].SpawnUnit();
        Game.Run("wait 0.1");
        z_Unit unit = Game.Units().Single();
        // The second Kill is a change to the state the unit is already in, so it must not count
        // another kill.
        unit.Kill();
        unit.Kill();
        Assert.Equal("KILLS: 1", gm.killTextRed[0].text);
    }

    [Fact]
    public void TowersBeamEnemiesInRangeMainTowersHarderAndDieAtZeroHp()
    {
        z_GameManager gm = Game.Load();
        Game.Run("tap Mode1vs1");
        // Red's lane is set to 0 before the spawn so that its unit meets BlueTower's beam.
        gm.castles[1].currentLane = 0;
        gm.castles[1].SpawnUnit();
        Game.Run("wait 0.1");
        z_Unit unit = Game.Units().Single();
        z_Tower tower = GameObject.Find("BlueTower").GetComponent<z_Tower>();
        var hits = new HashSet<float>();
        bool beamed = false;
        // Each step records the size of any hp drop. The loop ends once two different sizes are
        // seen or the unit dies, and the set must equal exactly towerDamage and towerMainDamage.
        for (float hp = unit.hp; unit.hp > 0 && hits.Count < 2; hp = unit.hp)
        {
            Game.Run("wait 0.03");
            beamed |= tower.line.enabled;
            if (unit.hp < hp)
            {
                hits.Add(hp - unit.hp);
            }
        }
        Assert.True(beamed);
        Assert.Equal(new HashSet<float> { gm.gameSettings.towerDamage, gm.gameSettings.towerMainDamage }, hits);

        // Dealing the tower its full hp drops it to 0 and removes its collider.
        tower.Damage(tower.hp);
        Game.Run("wait 0.1");
        Assert.Equal(0, tower.hp);
        Assert.Null(tower.GetComponent<Collider>());
    }

    [Fact]
    public void DamageBoxHitsReachTheCastleAndItsFallEndsTheMatch()
    {
        z_GameManager gm = Game.Load();
        Game.Run("tap Mode1vs1", "wait 1");
        z_Castle red = gm.castles[1];
        // The damage box passes its hits on to the red castle, so the castle's hp and slider fill
        // both reflect them.
        z_DamageTransmitter box = red.damageBoxes[0].GetComponent<z_DamageTransmitter>();
        box.Damage(100);
        Game.Run("wait 0.1");
        Assert.Equal(gm.gameSettings.castleHp - 100, red.hp);
        Assert.True(red.slider.img_fill.fillAmount < 0.4f);

        // A hit for the remaining hp ends the match at once: the manager goes inactive and every
        // control anchor hides. A later hit on blue leaves blue's hp unchanged.
        box.Damage(red.hp);
        Assert.False(gm.active);
        Assert.All(gm.controlAnchors, a => Assert.False(a.activeSelf));
        gm.castles[0].damageBoxes[0].GetComponent<z_DamageTransmitter>().Damage(100);
        Assert.Equal(gm.gameSettings.castleHp, gm.castles[0].hp);

        // After four seconds the end sequence has run: black screen, red castle destroyed, its
        // explosion present, blue's victory shown and the complete menu up.
        Game.Run("wait 4");
        Assert.True(gm.blackScreen.gameObject.activeSelf);
        Assert.True(gm.castles[1] == null);
        Assert.NotNull(GameObject.Find("RedExplosion"));
        Assert.True(gm.blueVictoryObject.activeSelf);
        Assert.False(gm.redVictoryObject.activeSelf);
        Assert.True(Game.Shown("CompleteMenu"));
    }
}
