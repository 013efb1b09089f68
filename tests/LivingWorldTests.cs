/*
 * Exercises the living world end to end. Each test builds a world through the game's UI, places
 * objects, advances play time in small waits, then checks positions, animator flags and scene
 * state. Water reads the level from the first entry of the manager's water objects, and Ground
 * reads the terrain mesh's vertices. Flat measures distance in the horizontal plane only, so a
 * creature's height does not count as wandering. Every test ends by requiring that the host
 * recorded no exceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LivingWorldTests : GameTest
{
    /// <summary>
    /// Index 0 means the world must hold at least one water object, or this throws.
    /// </summary>
    static float Water { get { return Manager.ss_WaterObjects[0].transform.position.y; } }
    static Vector3[] Ground { get { return Find<MeshFilter>("Terrain").mesh.vertices; } }
    /// <summary>
    /// Example: v = (3, 9, 4) and from = (0, 0, 0) give 5, because the 9 in y is dropped.
    /// </summary>
    static float Flat(Vector3 v, Vector3 from) { return new Vector2(v.x - from.x, v.z - from.z).magnitude; }
    /// <summary>
    /// Reads the first Animator found under the object, so a human without one throws a
    /// NullReferenceException here.
    /// </summary>
    static bool Talking(GenericObject h) { return h.GetComponentInChildren<Animator>().GetBool("isTalking"); }

    void WaterAt(float level)
    {
        // The three steps run in order: open the terrain editor, move the water slider, then
        // switch back to the objects editor.
        Run("click Canvas/GAME/Editors/Terrain", "set Canvas/GAME/TerrainPanel/WaterLevelSlider " + level, "click Canvas/GAME/Editors/Objects");
    }

    [Fact]
    public void CreaturesWanderOnTheirSideHumansTalkAndAParticleHitDeletes()
    {
        CreateWorld("life", "50x50", "Spatial");
        WaterAt(1);
        var deer = Place("Animals", "Deer", new Vector3(0, 1.5f, 0));
        var fish = Place("Animals", "Fish", new Vector3(6, 0, -4));
        var man = Place("Humans", "Man", new Vector3(2, 1, -3));
        var woman = Place("Humans", "Woman", new Vector3(-2, 1, -3));
        Vector3 deerStart = deer.transform.position, fishStart = fish.transform.position;
        // Whenever one starts talking, the other talks too.
        int talks = 0, alone = 0;
        float deerWay = 0, fishWay = 0;
        bool m0 = false, w0 = false;
        // 1500 waits of 0.02 s sample about 30 seconds of play.
        for (int i = 0; i < 1500; i++)
        {
            Run("wait 0.02");
            bool m = Talking(man), w = Talking(woman);
            // A start is a rising edge of either flag. It counts as alone unless both flags are on
            // in that same sample, so a partner who begins even one 0.02 s step later fails the
            // test.
            if (m && !m0 || w && !w0) { talks++; if (!(m && w)) alone++; }
            m0 = m; w0 = w;
            // Unity's bool test on a destroyed object is false, so a deleted creature stops the
            // tracking instead of throwing. Each value keeps the farthest horizontal distance
            // reached from the start.
            if (deer && fish) { deerWay = Mathf.Max(deerWay, Flat(deer.transform.position, deerStart)); fishWay = Mathf.Max(fishWay, Flat(fish.transform.position, fishStart)); }
        }
        Assert.True(talks > 0 && alone == 0);
        Assert.True(deer && fish);
        // Between 0.5 and 3 units means the deer moved but stayed near its start; the same holds
        // for the fish below.
        Assert.InRange(deerWay, 0.5f, 3);
        Assert.InRange(fishWay, 0.5f, 3);
        // The deer must end above the water line and the fish below it.
        Assert.True(deer.transform.position.y > Water && fish.transform.position.y < Water);

        // The position is captured first because the deer is destroyed by the hit.
        var at = deer.transform.position;
        Host.Send(deer.GetComponentInChildren<ParticleCollisionReceiver>(), "OnParticleCollision", Find("Rain"));
        Run("wait 0.1");
        Assert.False(deer);
        // Vector3 == in Unity allows a tiny tolerance, so the effect must appear where the deer
        // stood.
        Assert.Contains(Host.Roots(), g => g.name == "Death(Clone)" && g.transform.position == at);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LivingThingsOnTheWrongSideOfTheWaterAreDeleted()
    {
        CreateWorld("shore", "50x50", "Spatial");
        var deer = Place("Animals", "Deer", new Vector3(0, 1, 0));
        var bush = Place("Nature", "Bush", new Vector3(-2, 1, 0));
        var rock = Place("Props", "Rock", new Vector3(2, 1, 0));
        // With no water set yet, the fish cannot be placed here.
        Assert.False(Place("Animals", "Fish", new Vector3(0, 1, -2)));
        Assert.True(deer && bush);
        WaterAt(3);
        // Deer and bush are gone right after the level change, with no wait, while the rock is
        // kept.
        Assert.False(deer || bush);
        // The same spot that refused the fish now accepts it, and the fish survives a second of
        // play.
        var fish = Place("Animals", "Fish", new Vector3(0, 1, -2));
        Run("wait 1");
        Assert.True(rock && fish);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void BuildLogicRefusesSpotsUnderWaterOrOnObjects()
    {
        CreateWorld("spots");
        var build = Manager.GetComponent<BuildLogic>();
        // Only the rock's position is kept; it serves as a blocked spot and as the search origin
        // for getMyPosition.
        var rock = Place("Props", "Rock", new Vector3(-3, 0, 0)).transform.position;
        var man = Place("Humans", "Man", new Vector3(3, 0, 0));
        Assert.True(build.checkMyPosition(new Vector3(0, 0, 2)));
        // A point far outside the default world is still accepted.
        Assert.True(build.checkMyPosition(new Vector3(100, 0, 100)));
        Assert.False(build.checkMyPosition(rock));
        // The man's own spot is accepted, so a human does not block building the way the rock
        // does.
        Assert.True(build.checkMyPosition(man.transform.position));
        var spot = build.getMyPosition(rock);
        // Vector3.zero is what getMyPosition returns when it finds no spot.
        Assert.NotEqual(Vector3.zero, spot);
        Assert.InRange((spot - rock).magnitude, 1.4f, 2.5f);

        WaterAt(1);
        Assert.False(build.checkMyPosition(new Vector3(0, 0, 2)));
        // Once the water rises, the only spot found lies within 2.5 units of the man.
        Assert.InRange((build.getMyPosition(rock) - man.transform.position).magnitude, 0, 2.5f);
        // The cursor aims one unit above the man so that the pick lands on him.
        MouseAt(man.transform.position + Vector3.up);
        Run("press mouse 0", "click Canvas/GAME/Inspector/Delete", "wait 0.1");
        Assert.False(man);
        // With the man deleted, no spot is left, and getMyPosition returns zero.
        Assert.Equal(Vector3.zero, build.getMyPosition(rock));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AMeteorDeletesNearbyObjectsAndLowersTheGroundThenTheBigOneEndsTheWorld()
    {
        CreateWorld("doom", "100x100");
        // The first meteor falls at (-12.9, 8.2), as Random is seeded by the host; the far rock is out of the big one's reach.
        var near = Place("Props", "Rock", new Vector3(-11.3f, 0, 8.2f));
        var far = Place("Props", "Rock", new Vector3(0, 0, 14));
        Run("click Canvas/GAME/Editors/Weather", "click Canvas/GAME/WeatherPanel/Storms/Meteor");
        var meteor = Object.FindObjectOfType<MeteorLogic>().transform;
        float high = meteor.position.y;
        // The impact point is the meteor's spawn x and z taken down to ground level.
        var hit = new Vector3(meteor.position.x, 0, meteor.position.z);
        // From the seeded impact at (-12.9, 8.2), the near rock at (-11.3, 8.2) is 1.6 away.
        Assert.InRange((near.transform.position - hit).magnitude, 1.2f, 2);
        Run("wait 1");
        // After one second the meteor has fallen more than 5 units but has not yet struck, because
        // the near rock still stands.
        Assert.True(meteor.position.y < high - 5);
        Assert.True(near);
        Run("wait 5");
        Assert.False(near || meteor);
        Assert.True(far);
        // DefaultIfEmpty feeds a zero vector when no vertex lies within 1 unit, and that vector
        // fails y < -1, so the crater must contain at least one vertex.
        Assert.All(Ground.Where(v => Flat(v, hit) < 1).DefaultIfEmpty(), v => Assert.True(v.y < -1));
        // Ground around the far rock must stay exactly flat; with no vertices there, the check
        // passes vacuously.
        Assert.All(Ground.Where(v => Flat(v, far.transform.position) < 2), v => Assert.Equal(0, v.y));

        Run("click Canvas/GAME/WeatherPanel/Storms/BigMeteor", "wait 6");
        Assert.False(far);
        // The big meteor also drives the volume fog's visibility and coverage down to zero.
        Assert.Equal(0, Manager.Effects_Manager.ss_EFFECT_GameVolumeFog.Visibility);
        Assert.Equal(0, Manager.Effects_Manager.ss_EFFECT_GameVolumeFog.Coverage);
        Run("wait 5");
        // Five seconds later, the host has switched to scene 2.
        Assert.Equal(2, Host.ActiveScene);
        Assert.Empty(Host.Exceptions);
    }
}
