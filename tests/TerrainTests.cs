/*
 * Drives the terrain editor of a new 50x50 planar world with typed commands. Modified scrolls and
 * sliders set the brush, and the mouse buttons raise and lower the ground. The colour pickers tint
 * both the terrain and brush materials, and the water controls show the sea and set its height and
 * colour.
 */
using UnityEngine;
using Xunit;

public class TerrainTests : GameTest
{
    const string Panel = "Canvas/GAME/TerrainPanel/";

    /// <summary>The ground's height under a point, as a ray from above finds it.</summary>
    static float Height(float x, float z)
    {
        // The ray starts at height 20 and is 40 long, so it finds ground between 20 and -20; the
        // layer mask makes only ground-layer colliders count.
        Physics.Raycast(new Ray(new Vector3(x, 20, z), Vector3.down), out RaycastHit hit, 40, 1 << Player.Game.GroundLayer);
        return hit.point.y;
    }

    /// <summary>
    /// Reads a colour property from the material of the renderer at a path, so the terrain's and
    /// the brush particle's colours can be compared.
    /// </summary>
    static Color Mat(string path, string property) { return Find<Renderer>(path).material.GetColor(property); }

    [Fact]
    public void SculptWithTheBrushThenColourTheGroundAndSetTheWater()
    {
        CreateWorld("Hills");
        // The ctrl-held and shift-held scrolls move the brush radius and strength to the values
        // the two labels then show.
        Run("click Canvas/GAME/Editors/Terrain", "hold left ctrl", "scroll -0.5", "release left ctrl", "hold left shift", "scroll 1", "release left shift");
        Assert.Equal("Brush radius 32.5%", Text(Panel + "BrushRadius"));
        Assert.Equal("Brush strength 6.0%", Text(Panel + "BrushStrength"));
        // The sliders set the same values directly in percent: 30 and 5 give 30.0% and 5.0%.
        Run("set " + Panel + "RadiusSlider 30", "set " + Panel + "StrengthSlider 5");
        Assert.Equal("Brush radius 30.0%", Text(Panel + "BrushRadius"));
        Assert.Equal("Brush strength 5.0%", Text(Panel + "BrushStrength"));

        // Left mouse held one second at the origin raises the ground there and lifts the brush
        // with it, while 4 units away the height stays 0 to three decimals.
        MouseAt(Vector3.zero);
        Run("hold mouse 0", "wait 1", "release mouse 0");
        Assert.InRange(Height(0, 0), 0.35f, 0.6f);
        Assert.InRange(Find("Brush").transform.position.y, 0.3f, 0.6f);
        Assert.Equal(0, Height(4, 0), 3);
        Run("hold mouse 1", "wait 0.6", "release mouse 1");
        // Kept as the baseline for the check that sculpting stops outside the terrain editor.
        float lowered = Height(0, 0);
        Assert.InRange(lowered, 0.15f, 0.3f);
        // Outside the terrain editor the mouse does not sculpt.
        Run("click Canvas/GAME/Editors/Weather", "hold mouse 1", "wait 0.6", "release mouse 1", "click Canvas/GAME/Editors/Terrain");
        // Compared exactly, so any change made while the weather editor was open would fail here.
        Assert.Equal(lowered, Height(0, 0));

        // The ground's colours are shared to the brush.
        Run("color " + Panel + "LowerColorPicker 1 0 0");
        Assert.Equal(Color.red, Mat("Terrain", "_ColorMin"));
        Assert.Equal(Color.red, Mat("Brush/BrushParticle", "_ColorMin"));
        Run("color " + Panel + "UpperColorPicker 1 1 0");
        Assert.Equal(new Color(1, 1, 0), Mat("Terrain", "_ColorMax"));
        Assert.Equal(new Color(1, 1, 0), Mat("Brush/BrushParticle", "_ColorMax"));

        // Level, density and colour are set before the sea type is clicked, and the sea still
        // shows all three.
        Run("set " + Panel + "WaterLevelSlider 2.5", "set " + Panel + "WaterDensitySlider 0.8", "color " + Panel + "WaterColorPicker 0 1 0",
            "click " + Panel + "SeaType");
        Assert.False(Find("Stream").activeSelf);
        Assert.True(Find("Sea").activeSelf);
        Assert.Equal(2.5f, Find("Sea").transform.position.y);
        // Density becomes the colour's alpha: picker 0 1 0 with density 0.8 gives (0, 1, 0, 0.8).
        Assert.Equal(new Color(0, 1, 0, 0.8f), Mat("Sea", "_BaseColor"));
        // Changing density while the sea is shown updates the alpha on its material straight away.
        Run("set " + Panel + "WaterDensitySlider 0.3");
        Assert.Equal(new Color(0, 1, 0, 0.3f), Mat("Sea", "_BaseColor"));
        Assert.Empty(Host.Exceptions);
    }
}
