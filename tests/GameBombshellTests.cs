/*
 * Checks the bombshell item in a LavaPlanet scene that is built on load: the player at the origin,
 * a LootBombshelAutoTarget with its cooldown panel, light and bomb prefab, and BombTarget enemies
 * at the given positions. Apply is tested for which enemies it hits, the damage once the bombs
 * land, the cooldown, the rocket count and the cases where it refuses and spends nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Platformer;
using Platformer.Attack;
using Platformer.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneBuilder;

public class GameBombshellTests : EngineTest
{
    /// <summary>
    /// Enemies are on layer 8 and walls on layer 9. The item targets only layer 8, but its raycasts
    /// also hit layer 9, so a wall can hide an enemy.
    /// </summary>
    const int EnemyLayer = 8, WallLayer = 9;

    /// <summary>
    /// Enemy double for the item. It can be damaged only while visible is true, and it counts as
    /// dead when its StatsSystem does.
    /// </summary>
    class BombTarget : MonoBehaviour, ITargetForBomb
    {
        public bool visible = true;
        public bool IsDied => GetComponent<StatsSystem>().IsDied;
        public bool IsPossibilityDamage(IUniqueAttack weaponName = null) => visible;
    }

    LootBombshelAutoTarget loot;
    GameObject light;
    readonly List<BombTarget> enemies = new();

    void LoadLevel(params Vector3[] positions)
    {
        // The scene builder creates the enemies, so they appear during the LoadScene call below
        // and are added to enemies in the given order.
        EngineHost.RegisterScene("LavaPlanet", () =>
        {
            SceneBuilder.Player(Vector3.zero);
            var bomb = EngineHost.CreatePrefab("Bomb");
            bomb.AddComponent<Bombshell>();
            var go = Make("Bombshell");
            light = Make("Light", go.transform);
            Add<PanelCooldown>(go, "fillImage", Add<UnityEngine.UI.Image>(Make("Fill", go.transform)));
            loot = Add<LootBombshelAutoTarget>(go, "lightActivate", light, "bombPrefab", bomb,
                "targetLayer", (LayerMask)(1 << EnemyLayer), "layerForRaycast", (LayerMask)(1 << EnemyLayer | 1 << WallLayer));
            go.SetActive(true);
            foreach (var position in positions)
                enemies.Add(Enemy(position));
        });
        SceneBuilder.Systems();
        SceneManager.LoadScene("LavaPlanet");
        EngineHost.Run(0.2f);
    }

    static GameObject Body(int layer, Vector3 position, Vector2 size)
    {
        var go = Make("Body", null, position);
        go.layer = layer;
        Add<BoxCollider2D>(go).size = size;
        return go;
    }

    static BombTarget Enemy(Vector3 position)
    {
        var go = Body(EnemyLayer, position, Vector2.one);
        go.tag = "Enemy";
        Add<StatsSystem>(go, "maxHealth", 300f);
        return Activate(Add<BombTarget>(go));
    }

    /// <summary>
    /// Health left as a fraction rounded to three places, so 200 of 300 compares equal to 0.667.
    /// </summary>
    float[] Health() => enemies.Select(e => (float)System.Math.Round(e.GetComponent<StatsSystem>().CurrentHealthPercent(), 3)).ToArray();
    bool Cooldown => loot.GetComponent<PanelCooldown>().IsCooldownNow;

    [Fact]
    public void ApplyBombsUpToThreeVisibleEnemiesThenCoolsDown()
    {
        // Of the four enemies, the first three get a bomb and the one at (-3, 6) does not. Health
        // drops only as the bombs land within the next second, each hit taking 100 of 300.
        LoadLevel(new Vector3(5, 5), new Vector3(8, 0), new Vector3(5, -5), new Vector3(-3, 6));
        Assert.True(loot.Apply());
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, Health());
        Assert.True(Cooldown);
        Assert.Equal(1, TableOfResults.Instance.UsedRockets);
        Assert.False(loot.Apply());
        Assert.Equal(1, TableOfResults.Instance.UsedRockets);
        EngineHost.Run(1);
        Assert.Equal(new[] { 0.667f, 0.667f, 0.667f, 1 }, Health());
        Assert.Empty(Object.FindObjectsOfType<Bombshell>());
        // The cooldown ends between 2.7 s and 3.1 s after the first Apply. A refused Apply adds
        // nothing to UsedRockets.
        EngineHost.Run(1.7f);
        Assert.False(loot.Apply());
        EngineHost.Run(0.4f);
        Assert.True(loot.Apply());
        Assert.Equal(2, TableOfResults.Instance.UsedRockets);
        // An item made after the scene load builds its pool on first use.
        var late = Object.Instantiate(loot.gameObject).GetComponent<LootBombshelAutoTarget>();
        Assert.True(late.Apply());
        // The saved amount of 7 is read back after the data folder is set again to the same path.
        loot.SaveAmountPrefs(7);
        EngineHost.SetDataFolder(Application.persistentDataPath);
        Assert.Equal(7, loot.LoadAmountPrefs());
    }

    [Fact]
    public void ApplyRefusesWithoutAVisibleEnemyOrControlAndSpendsNothing()
    {
        // Enemy 0 at (6, 0) is made invisible, and enemy 1 at (-8, 3) stands behind the wall at x
        // = -4. No target is left, so the light stays off.
        LoadLevel(new Vector3(6, 0), new Vector3(-8, 3));
        Body(WallLayer, new Vector3(-4, 0), new Vector2(1, 10)).SetActive(true);
        enemies[0].visible = false;
        Assert.False(loot.Apply());
        Assert.False(loot.IsCanNowUsed());
        Assert.False(light.activeSelf);
        enemies[0].visible = true;
        // A 1 s stun blocks Apply even with a visible target, and nothing is spent: no cooldown,
        // no rocket counted, no bombshell made. Once the stun is over, the item is usable and its
        // light is on.
        PlayerController.CurrentPlayer.SetStunned(1);
        Assert.False(loot.Apply());
        Assert.False(loot.IsCanNowUsed());
        Assert.False(Cooldown);
        Assert.Equal(0, TableOfResults.Instance.UsedRockets);
        Assert.Empty(Object.FindObjectsOfType<Bombshell>());
        EngineHost.Run(1.1f);
        Assert.True(loot.IsCanNowUsed());
        Assert.True(light.activeSelf);
        // Only enemy 0 is hit, because the wall still hides enemy 1.
        Assert.True(loot.Apply());
        EngineHost.Run(1);
        Assert.Equal(new[] { 0.667f, 1 }, Health());
    }
}
