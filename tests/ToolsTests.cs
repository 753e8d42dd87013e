/*
 * Covers helper components outside the match rules: background motion, the font importer, the test
 * sprite, edit-mode gizmos with the hp fill, and the message box. Edit-mode tests load with
 * playing set to false. They drive a component by setting one of its fields with the "set"
 * command, then wait briefly for it to react.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ToolsTests
{
    [Fact]
    public void BackgroundLayersAndPropsMoveWhilePaused()
    {
        Game.Load();
        // Positions are taken once pause has set timeScale to 0. Movement over the next half
        // second shows layers and props move while game time is stopped.
        Game.Run("tap Mode1vs1", "wait 1", "tap Pause", "wait 0.5");
        Transform layer = GameObject.Find("Layer1").transform, prop = GameObject.Find("Prop0").transform;
        Vector3 layerAt = layer.localPosition, propAt = prop.localPosition;
        Game.Run("wait 0.5");
        Assert.Equal(0, Time.timeScale);
        Assert.NotEqual(layerAt, layer.localPosition);
        Assert.NotEqual(propAt, prop.localPosition);
    }

    [Fact]
    public void FontImporterPacksTheSpritesInEditModeAndRemovesItselfInPlayMode()
    {
        Game.Load(playing: false);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            // Setting import packs the glyphs. Console output is captured to check that a "2" was
            // printed on a line by itself.
            Game.Run("set FontImporter FontImporter import true", "wait 0.1");
        }
        finally
        {
            Console.SetOut(console);
        }
        FontImporter importer = GameObject.Find("FontImporter").GetComponent<FontImporter>();
        CharacterInfo seven = importer.font.characterInfo[7];
        Assert.Equal(10, importer.font.characterInfo.Length);
        Assert.Equal('7', seven.index);
        // Ten characters are packed, and entry 7 is '7'. Its uv and vert values are checked as
        // exact fractions, so any change to the packing arithmetic fails here.
        Assert.Equal((0.7f, 15 / 16f, 30 / 320f, 30 / 16f, -2f, 2), (seven.uv.x, seven.vert.x, seven.uv.width, seven.vert.width, seven.vert.height, seven.advance));
        Assert.Contains(Environment.NewLine + "2" + Environment.NewLine, output.ToString());
        Assert.False(importer.import);

        // Loading in play mode makes the importer remove its own component.
        Game.Load();
        Game.Run("wait 0.1");
        Assert.Null(GameObject.Find("FontImporter").GetComponent<FontImporter>());
    }

    [Fact]
    public void SpaceSwapsTheTestSpriteToTheDamagedMaterialAndBack()
    {
        Game.Load();
        z_Test test = GameObject.Find("TestSprite").GetComponent<z_Test>();
        // Space toggles the material, and the second press restores cachedMaterial, a separate
        // material from the damaged one.
        Game.Run("tap Space");
        Assert.Same(test.damagedMaterial, test.renderer.material);
        Game.Run("tap Space");
        Assert.Same(test.cachedMaterial, test.renderer.material);
        Assert.NotSame(test.damagedMaterial, test.cachedMaterial);
    }

    [Fact]
    public void EditModeDrawsTheMarkersAndTheHpFillFollowsItsValue()
    {
        Game.Load(playing: false);
        // A value of 0.5 must give a fill of 0.25, checked to three decimals. The recorded gizmo
        // list must hold a wire sphere at z -7.
        Game.Run("set BlueHpBar G51_HpSlider value 0.5", "wait 0.1");
        Assert.Equal(0.25f, GameObject.Find("BlueHpFill").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
        Assert.Contains(Gizmos.drawn, g => g.StartsWith("wire sphere at (0.00, 0.00, -7.00) radius 0.10"));
    }

    [Fact]
    public void MessageBoxOkAndBackEachCloseIt()
    {
        // Both buttons must destroy the MessageBox object, each starting from a fresh load.
        foreach (string button in new[] { "MessageOk", "MessageBack" })
        {
            Game.Load();
            Game.Run("wait 0.1", "tap " + button);
            Assert.Null(GameObject.Find("MessageBox"));
        }
    }
}
