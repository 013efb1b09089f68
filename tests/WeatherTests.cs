using System;
using SSF;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class WeatherTests : GameTest
{
    const string Weather = "Canvas/GAME/WeatherPanel/", Fluids = "Canvas/GAME/ObjectsPanel/Fluids/", Water = "set Canvas/GAME/TerrainPanel/WaterLevelSlider ";
    static FogVolume Fog { get { return Manager.Effects_Manager.ss_EFFECT_GameVolumeFog; } }
    static Color Fluid { get { return Camera.main.GetComponent<SSFPro_ComposeFluid>().m_color; } }
    static bool Blurred { get { return Camera.main.GetComponent<Blur>().enabled; } }
    static float LowPass { get { Manager.Effects_Manager.ss_AudioGroup.audioMixer.GetFloat("LowPass", out float v); return v; } }
    static float SoundY { get { return Manager.ss_WaterSounds.transform.position.y; } }
    static string Clouds() { return FormattableString.Invariant($"{Fog.NoiseIntensity} {Fog.Coverage} {Fog.Speed.x} {Fog.GradMin2}"); }
    static bool Emitting(string path) { return Find<ParticleSystem>(path).isEmitting; }

    [Fact]
    public void SunSkyFogCloudsStormsMeteorAndTheEnd()
    {
        CreateWorld("Skies");
        Run("click Canvas/GAME/Editors/Weather", "set " + Weather + "SunX 30", "set " + Weather + "SunY 90", "set " + Weather + "SunIntensitySlider 2",
            "color " + Weather + "SunColorPicker 1 0.5 0", "color " + Weather + "BackgroundColorPicker 0.1 0.2 0.3",
            "set " + Weather + "FogIntensitySlider 80", "color " + Weather + "FogColorPicker 0.5 0.5 0.5",
            "set " + Weather + "CloudsIntens 0.7", "set " + Weather + "CloudsDensitySlider 3", "set " + Weather + "CloudsSpeedSlider 4",
            "set " + Weather + "CloudsHeightSlider 0.8", "color " + Weather + "CloudsColorPicker 0 0 1");
        var sun = Find<Light>("Sun");
        Assert.True(sun.transform.eulerAngles == new Vector3(30, 90, 0));
        Assert.Equal(2, sun.intensity);
        Assert.Equal(new Color(1, 0.5f, 0), sun.color);
        Assert.Equal(new Color(1, 0.5f, 0), Find<Renderer>("Sun/SunGraphic").material.GetColor("_EmissionColor"));
        Assert.Equal(new Color(0.1f, 0.2f, 0.3f), Camera.main.backgroundColor);
        Assert.Equal(80, Fog.Visibility);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), Fog.FogMainColor);
        Assert.Equal("0.7 3 4 0.8", Clouds());
        Assert.Equal(Color.blue, Fog._AmbientColor);

        Run("click " + Weather + "Storms/Rain");
        Assert.True(Emitting("Rain") && !Emitting("Snow") && Manager.A_RainingAudio.enabled);
        Run("click " + Weather + "Storms/Snow");
        Assert.True(!Emitting("Rain") && Emitting("Snow") && !Manager.A_RainingAudio.enabled);
        Run("click " + Weather + "Storms/Clear");
        Assert.True(!Emitting("Rain") && !Emitting("Snow") && !Manager.A_RainingAudio.enabled);

        Run("click " + Weather + "Storms/Meteor");
        var meteor = Find("Meteor(Clone)").transform.position;
        Assert.True(Mathf.Abs(meteor.x) <= 7.5f && Mathf.Abs(meteor.z) <= 7.5f && meteor.y > 24);
        Run("click " + Weather + "Storms/BigMeteor");
        Assert.True(Find("BigMeteor(Clone)").transform.position.y > 49);
        Run("wait 9.5");
        Assert.Equal(1, Host.ActiveScene);
        Run("wait 1");
        Assert.Equal(2, Host.ActiveScene);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FluidsOnThenColourSpeedSizeAndTransparencyThenOff()
    {
        CreateWorld("Springs");
        Run("click Canvas/GAME/Editors/Objects", "click " + Fluids + "Enable");
        var emitter = Find("FluidEmitter");
        Assert.Equal(new Vector3(0, 10, 0), emitter.transform.position);
        var seen = Camera.main.WorldToScreenPoint(emitter.transform.position);   // on screen from the spawn
        Assert.True(seen.z > 0 && seen.y > 0 && seen.y < Screen.height);
        Assert.Same(emitter.GetComponent<GenericObject>(), Manager.Selected_GameObject);
        Assert.Equal("Fluid\n<size=11>Fluids</size>", Text("Canvas/GAME/Inspector/ObjName"));
        Assert.False(Find<Button>(Fluids + "Enable").interactable);
        Assert.True(Find<Button>(Fluids + "Disable").interactable);

        Run("color " + Fluids + "ColorPicker 0.9 0.6 0.3", "set " + Fluids + "SpeedSlider 12", "set " + Fluids + "SizeSlider 2");
        Assert.True(new Color(0.3f, 0.2f, 0.1f, Fluid.a) == Fluid);
        Assert.Equal(12, emitter.GetComponent<ParticleSystem>().startSpeed);
        Assert.Equal(2, Find<SSFPro_FluidRenderer>("FluidEmitter/FluidRenderer").m_pointScale);

        // Fog 20 sets the fluid's alpha to 0.4; thin clouds keep it, thick ones fade it out above the clouds.
        Run("click Canvas/GAME/Editors/Weather", "set " + Weather + "FogIntensitySlider 20", "set " + Weather + "CloudsIntens 0.05", "wait 0.5");
        Assert.InRange(Fluid.a, 0.4f, 0.47f);
        Run("set " + Weather + "CloudsIntens 0.7", "wait 0.5");
        Assert.True(Fluid.a < 0);

        Run("click Canvas/GAME/Editors/Objects", "click " + Fluids + "Disable");
        Assert.True(Find<Button>(Fluids + "Enable").interactable);
        Assert.False(Find<Button>(Fluids + "Disable").interactable);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnderWaterTheSoundIsMuffledAndTheViewBlurred()
    {
        CreateWorld("Depths", "100x100");
        Assert.Equal(-12, SoundY);
        Run("hold c", "wait 1", "release c", "click Canvas/GAME/Editors/Terrain");
        Assert.True(LowPass == 22000 && !Blurred);
        Run(Water + "8");
        Assert.True(LowPass == 1200 && Blurred);
        Assert.Equal(-3, SoundY);
        Run(Water + "2");
        Assert.True(LowPass == 22000 && !Blurred);

        var fluid = Find<ParticleSystem>("FluidEmitter");
        Assert.False(fluid.isPlaying);
        Run("click Canvas/GAME/Editors/Objects", "click " + Fluids + "Enable");
        Assert.True(fluid.isPlaying);
        Run("click " + Fluids + "Disable");
        Assert.False(fluid.isPlaying);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void UnderWaterNeedsBothBelowTheSurfaceAndNearTheWaterSound()
    {
        CreateWorld("Shallows");
        // Below the water, but 12 units from its sound: farther than the fog size (15) less 5.
        Run("hold c", "wait 1", "release c", "click Canvas/GAME/Editors/Terrain", Water + "8");
        Assert.Equal(4, SoundY);
        Assert.True(LowPass == 22000 && !Blurred);
        Run("hold w", "wait 1.4", "release w");
        Assert.True(LowPass == 1200 && Blurred);
        // Near the sound but above the water.
        Run(Water + "4");
        Assert.True(LowPass == 22000 && !Blurred);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void FluidShowsAboveTheCloudsOnlyWhenTheyAreHighOrThin()
    {
        CreateWorld("Mists");
        // Above every cloud cut-off (7 + height * 5), where fluid hidden by the clouds fades out.
        Run("hold space", "wait 1", "release space", "click Canvas/GAME/Editors/Weather");
        var cases = new[]
        {
            ("0.3", "1.5", "0.97", false), ("0.3", "1.5", "0.98", true), ("0.2", "1.5", "0.5", false), ("0.2", "0.9", "0.5", true),
            ("0.3", "0.9", "0.5", false), ("0.065", "1.5", "0.5", true), ("0.07", "1.5", "0.5", false), ("0.3", "0.45", "0.5", true),
        };
        foreach (var (intensity, density, height, shown) in cases)
        {
            Run("set " + Weather + "CloudsIntens " + intensity, "set " + Weather + "CloudsDensitySlider " + density,
                "set " + Weather + "CloudsHeightSlider " + height, "wait 0.5");
            Assert.True(shown == Fluid.a > 0.3f, intensity + " " + density + " " + height);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void EachCloudSliderSetsOnlyWhatItsNameSays()
    {
        CreateWorld("Winds");
        Run("click Canvas/GAME/Editors/Weather", "set " + Weather + "CloudsIntens 0.9");
        Assert.Equal("0.9 1.5 1 0.5", Clouds());
        Run("set " + Weather + "CloudsDensitySlider 4");
        Assert.Equal("0.9 4 1 0.5", Clouds());
        Run("set " + Weather + "CloudsSpeedSlider 7");
        Assert.Equal("0.9 4 7 0.5", Clouds());
        Run("set " + Weather + "CloudsHeightSlider 0.2", "wait 0.5");
        Assert.Equal("0.9 4 7 0.2", Clouds());

        // A slider whose name holds none of the words, wired as the scene wires the others, changes nothing but sounds.
        var stray = new GameObject("CloudsShadow", typeof(RectTransform));
        stray.transform.SetParent(Find("Canvas/GAME/WeatherPanel").transform, false);
        var slider = stray.AddComponent<Slider>();
        slider.onValueChanged.AddListener(v => Manager.WEATHER_ChangeClouds_MultipleSlider(slider));
        Run("set " + Weather + "CloudsShadow 0.4");
        Assert.Equal("0.9 4 7 0.2", Clouds());
        Assert.True(Manager.A_ButtonSounds[4].isPlaying);
        Assert.Empty(Host.Exceptions);
    }
}
