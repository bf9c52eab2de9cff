// The monster arena, the beat-'em-up (MiniGameType.BattleArena), as its prefab holds it: BEU_Manager with the two
// brawler prefabs (BEU_Player with its sword's hit box and trail, channel and dash effects), the four monster prefabs
// (three sizes and the big one that opens every fifth wave, each with its model carrying the hit location), the
// power-ups, traps and status effects it pools, four spawn points around the middle, the follow camera, and the canvas
// with the score, combo, wave, health and AP bars and the key legend. The root is built inactive: the minigame menu
// shows it, and BEU_Manager ends the run with CloseMiniGameScoreEvent once the brawler has fallen. The hit effects
// (SlashHit, ImpactHit) are in the particle bundle that the battle pool loads. ArenaPhysics moves the bodies (the
// physics engine's part) and BrawlerClips plays the brawler's swings, which bring the sword's hit box down in front of
// him (the engine's physics step sends its contacts). Art is blank; the numbers are plain data.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class MonsterArena
{
    public const float SpawnDistance = 15f, ComboSeconds = 5f;
    public const int PlayerHealth = 100, MeleeDamage = 20, ChargeDamage = 100, MaxAP = 10;

    /// <summary>The monsters by type: HP, damage, points, ChargeOnly, StaggerImmune.</summary>
    public static readonly (string Name, int Health, int Damage, int Points, bool ChargeOnly, bool StaggerImmune)[] Monsters =
    {
        ("Slime", 20, 5, 10, false, false), ("Wolf", 40, 10, 20, false, false),
        ("Golem", 60, 20, 50, true, false), ("Ogre", 150, 25, 100, false, true),
    };

    public static BEU_Manager Build(Transform parent)
    {
        // The hit effects, in the particle bundle (the world's battle pool loads it when the world starts).
        Resources.Register("particle/SlashHit", Effect("SlashHit"));
        Resources.Register("particle/ImpactHit", Effect("ImpactHit"));

        var root = new GameObject("MonsterArena");
        root.SetActive(false);
        root.transform.SetParent(parent, false);
        root.AddComponent<ArenaPhysics>();
        var manager = root.AddComponent<BEU_Manager>();

        manager.PlayerList = new List<BEU_Player> { Brawler("Brawler0"), Brawler("Brawler1") };
        manager.PlayerUsed = -1;
        manager.Enemies = new List<GameObject>();
        foreach (var m in Monsters)
            manager.Enemies.Add(Monster(m.Name, m.Health, m.Damage, m.Points, m.ChargeOnly, m.StaggerImmune));
        manager.PowerUp = new List<GameObject>
        {
            PowerUp("HealthUp", BEU_PowerUp.ItemType.HP, 30), PowerUp("APUp", BEU_PowerUp.ItemType.AP, 5),
            PowerUp("InfiniteAP", BEU_PowerUp.ItemType.UAP, 5), PowerUp("TimeUp", BEU_PowerUp.ItemType.Timer, 10),
            PowerUp("ScoreUp", BEU_PowerUp.ItemType.Score, 50),
        };
        manager.Traps = new List<GameObject>
        {
            Trap("SpikeTrap", BEU_Trap.TrapType.DMG, 10), Trap("DarkTrap", BEU_Trap.TrapType.APRemove, 3),
            Trap("StunTrap", BEU_Trap.TrapType.Stun, 2), Trap("SlowTrap", BEU_Trap.TrapType.Slow, 3),
        };
        manager.StatusEffect = new List<GameObject> { Status("APRemoved"), Status("Stunned"), Status("Slowed") };

        manager.SpawnLocation = new List<BEU_SpawnLocation>();
        for (int i = 0; i < 4; i++)
        {
            var spawn = Game.Add<BEU_SpawnLocation>(root, "Spawn" + i);
            float angle = i * Mathf.PI / 2;
            spawn.transform.localPosition = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * SpawnDistance;
            spawn.WaveAvailibility = new List<bool> { true, true, true, true, true, true };
            manager.SpawnLocation.Add(spawn);
        }
        manager.PowerUpHierarchy = new GameObject("PowerUps").transform;
        manager.PowerUpHierarchy.SetParent(root.transform, false);
        manager.EnemySpawnHierarchy = new GameObject("Monsters").transform;
        manager.EnemySpawnHierarchy.SetParent(root.transform, false);

        // Waves by table row (waves past the sixth use row 5, every fifth wave row 4): how many, how many at once,
        // the chances (of 10) of each size, and the traps on the field.
        manager.EnemyNumber = new List<int> { 3, 4, 5, 6, 4, 8 };
        manager.EnemyInField = new List<int> { 3, 3, 4, 4, 4, 5 };
        manager.ChanceSmall = new List<int> { 10, 7, 5, 4, 4, 4 };
        manager.ChanceMedium = new List<int> { 0, 3, 4, 4, 3, 3 };
        manager.ChanceLarge = new List<int> { 0, 0, 1, 2, 3, 3 };
        manager.TrapsNumber = new List<int> { 1, 2, 2, 3, 3, 4 };
        manager.StandardTrapGen = 20f;
        manager.MinTrapTimeGen = 5f;
        manager.TrapTimerReducement = 0.8f;
        manager.ComboMultiplerTimer = ComboSeconds;

        // The follow camera.
        var rig = Game.Add<CameraController>(root, "CameraRig");
        rig.CamSensitivity = 90f;
        Game.Add<Camera>(rig.gameObject, "Camera");
        manager.BEU_Cam = rig;

        // The canvas.
        var canvas = Game.UI("Canvas", root.transform);
        canvas.AddComponent<Canvas>();
        manager.ScoreNumber = Game.Label("Score", canvas.transform, "0");
        manager.ComboMultipler = Game.Label("ComboMultiplier", canvas.transform, "1x");
        manager.ComboMultipler.gameObject.AddComponent<Animator>();
        manager.ComboCounter = Game.Label("Combo", canvas.transform, "0");
        manager.WaveCounter = Game.Label("Wave", canvas.transform, "1");
        manager.ScoreAddition = Game.Label("ScoreAddition", canvas.transform);
        manager.ScoreAddition.gameObject.AddComponent<Animator>();
        manager.HealthBar = Game.UI("Health", canvas.transform).AddComponent<Image>();
        manager.APBar = Game.UI("AP", canvas.transform).AddComponent<Image>();
        var legend = Game.UI("Legend", canvas.transform).AddComponent<BEU_LegendController>();
        legend.PosY = 0f;
        legend.PosYGone = -300f;
        return manager;
    }

    static GameObject Effect(string name)
    {
        var effect = new GameObject(name);
        effect.AddComponent<ParticleSystem>();
        return Engine.MakePrefab(effect);
    }

    static BEU_Player Brawler(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        var player = go.AddComponent<BEU_Player>();
        go.AddComponent<BrawlerClips>();
        player.MaxHealth = PlayerHealth;
        player.MovementSpeed = 6f;
        player.MeleeDamage = MeleeDamage;
        player.ChargeDamage = ChargeDamage;
        player.MaxAP = MaxAP;
        player.DashDistance = 3f;
        var sword = new GameObject("Sword");
        sword.transform.SetParent(go.transform, false);
        // The blade's reach: the width of the swing, from half a step to two steps ahead, at a monster's body (above its
        // feet); held up over the head between swings.
        sword.transform.localPosition = BrawlerClips.SwordRaised;
        var blade = sword.AddComponent<BoxCollider>();
        blade.isTrigger = true;
        blade.size = new Vector3(2f, 1f, 1.5f);
        player.MeleeCollider = sword.AddComponent<ColliderDamager>();
        Game.Add<XftWeapon.XWeaponTrail>(sword, "Trail");
        player.BEU_Channel = Game.Add<ParticleSystem>(go, "Channel");
        player.BEU_Dash = Game.Add<ParticleSystem>(go, "Dash");
        return Engine.MakePrefab(go).GetComponent<BEU_Player>();
    }

    static GameObject Monster(string name, int health, int damage, int points, bool chargeOnly, bool staggerImmune)
    {
        var model = new GameObject(name + "Model");
        model.AddComponent<Animator>();
        model.AddComponent<CapsuleCollider>();
        var hit = new GameObject("HitLocation");
        hit.transform.SetParent(model.transform, false);
        hit.transform.localPosition = new Vector3(0, 1, 0);
        Engine.MakePrefab(model);

        var go = new GameObject(name);
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>();
        var monster = go.AddComponent<BEU_Enemy>();
        monster.MaxHealth = health;
        monster.MovementSpeed = 3f;
        monster.DamageValue = damage;
        monster.Points = points;
        monster.ChargeOnly = chargeOnly;
        monster.StaggerImmune = staggerImmune;
        monster.DistanceAttack = 2f;
        monster.AttackTime = 2f;
        monster.AttackConnect = 0.5f;
        monster.MonsterAttackSound = WwiseManager.MinigameFX.BEU_Monster_Attack1 + System.Array.FindIndex(Monsters, m => m.Name == name);
        monster.Models = new List<GameObject> { model };
        return Engine.MakePrefab(go);
    }

    static GameObject PowerUp(string name, BEU_PowerUp.ItemType type, int value)
    {
        var go = new GameObject(name);
        go.AddComponent<SphereCollider>().isTrigger = true;
        var power = go.AddComponent<BEU_PowerUp>();
        power.Type = type;
        power.Value = value;
        return Engine.MakePrefab(go);
    }

    static GameObject Trap(string name, BEU_Trap.TrapType type, float value)
    {
        var go = new GameObject(name);
        go.AddComponent<BoxCollider>().isTrigger = true;
        var trap = go.AddComponent<BEU_Trap>();
        trap.Type = type;
        trap.Value = value;
        trap.Stay = new GameObject("Stay");
        trap.Stay.transform.SetParent(go.transform, false);
        trap.Trigger = new GameObject("Trigger");
        trap.Trigger.transform.SetParent(go.transform, false);
        return Engine.MakePrefab(go);
    }

    static GameObject Status(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<BEU_RemoveStatusEffect>();
        return Engine.MakePrefab(go);
    }
}
