using System;
using System.Collections.Generic;
using System.Linq;
using Calberix.battle;
using Calberix.core;
using Calberix.database;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The turn-based battle as the player meets it (host/BattleArena.cs, host/DataBattle.cs): encounters and battle,
/// the level-up in the results and the game over of a lost battle. Each test starts a new game, goes to
/// the wolf den by the game's teleport and walks into the wolf; the battle runs on its own UI with the player's actions.
/// </summary>
public class BattleTests : GameTest
{
    static EncounterPartyDataModelTest WolfPack(Database db)
    {
        return Enumerable.Range(0, db.EncounterPartyData.Count).Select(db.EncounterPartyData.Get).First(p => p._ID == GameData.TestWolfPack);
    }

    static Battle Battle { get { return Battle.Instance; } }
    static BattleController Controller { get { return Battle.Instance.Controller; } }
    static MainCharacter Hero { get { return PartyManager.Instance.CharacterParty[0]; } }

    static bool Over()
    {
        BattlePhase p = Controller.phase;
        return p == BattlePhase.EndWin || p == BattlePhase.EndLose || p == BattlePhase.ForceEnd || p == BattlePhase.CalculateResult || p == BattlePhase.ResultScreen;
    }

    /// <summary>
    /// The game's teleport takes the party to the den (as a dialogue sends it); the leader walks into the wolf (the
    /// stick toward it), whose collision with him (the engine's physics step) starts the battle through its MonsterTrigger.
    /// Runs until the first command is asked.
    /// </summary>
    static GameObject MeetWolf()
    {
        CalberixSharedEvents.Teleport(GameData.DenRoom + "," + GameData.DenPortal);
        var area = AreaController.Instance;
        Assert.True(Engine.RunUntil(() => area.CurrPrefab != null && area.CurrPrefab.name == GameData.DenRoom && Free(), 3000));
        GameObject wolf = area.CurrPrefab.transform.Find(GameData.WolfModel).gameObject, leader = area.CurrPlayer;
        Vector3 start = leader.transform.position;
        Assert.True(Engine.RunUntil(() =>
        {
            Vector3 way = (wolf.transform.position - leader.transform.position).normalized;
            Explore.Walk(way.x, way.z, 1);
            return !Game.InControl();
        }, 600), "the wolf not met");
        Assert.True(Vector3.Distance(start, wolf.transform.position) > 5f);
        Assert.True(Engine.RunUntil(() => Battle != null && Controller != null && Controller.phase == BattlePhase.Command, 3000), "no command asked");
        return wolf;
    }

    /// <summary>The player's inputs: a direction pushed and let go, or Confirm pressed.</summary>
    static void Input(params string[] inputs)
    {
        foreach (string input in inputs)
        {
            if (input == "Confirm")
            {
                Game.PressAction("Confirm");
                continue;
            }
            Push(input == "Right" || input == "Left" ? "Horizontal" : "Vertical", input == "Right" || input == "Up" ? 1f : -1f);
        }
    }

    /// <summary>The attack: the main panel's right, then the foe the cursor starts on.</summary>
    static readonly string[] Attack = { "Right", "Confirm", "Confirm" };

    /// <summary>Gives the command on each turn until the battle is over or the turns run out.</summary>
    static void PlayTurns(int turns, params string[] inputs)
    {
        for (int turn = 0; turn < turns; turn++)
        {
            if (!Engine.RunUntil(() => Controller.phase == BattlePhase.Command || Over(), 5000) || Over())
                return;
            Engine.RunSeconds(0.5f);
            Input(inputs);
            Assert.True(Engine.RunUntil(() => Controller.phase != BattlePhase.Command, 600), "the command was not taken");
        }
    }

    /// <summary>
    /// The wolf met in the den is fought through the command panel and the target cursor, and fights
    /// back on its own; once it falls the results count the experience in, the leader reaches level 2 and spends two of
    /// its attribute points on the level-up screen; Next below the rows asks first and Yes leaves the third point to him,
    /// and the party is back in the den where the battle began, the wolf gone.
    /// </summary>
    [Fact]
    public void TheWolfMetInTheDenFallsToTheLeadersAttacksAndTheResultsLevelTheLeaderUp()
    {
        NewGame();
        GameObject wolf = MeetWolf();
        GameObject leader = AreaController.Instance.CurrPlayer;
        Vector3 at = leader.transform.position;
        int strength = (int)Hero.BaseBattleAttributes[Calberix.core.Attribute.STR];
        Assert.False(leader.activeSelf);
        Assert.Equal(GameData.WolfHealth, Battle.encounterList[0].Health.Value);

        PlayTurns(10, Attack);
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.ResultScreen, 5000), "no results; phase " + Controller.phase);
        Assert.Equal(BattlerState.Dead, Battle.encounterList[0].BattlerState);
        Assert.True(Battle.charList[0].Health.Value < Battle.charList[0].Health.MaxValue, "the wolf never struck");
        Assert.Equal(1.0, PartyManager.Instance.WorldInfo.GetMonsterKillCount(GameData.TestWolf));
        var results = Battle.ResultScreen.GetComponentInChildren<ResultScreenController>();
        Assert.True(Engine.RunUntil(results.IsAnimationFinished, 3000));
        Assert.Equal(2, Hero.Level);
        Assert.Equal(GameData.Level2Points, Hero.AttributePoint);

        // Confirm opens the level-up screen on the strength row: two pushes right, submit, and Yes; a point is left, so
        // the screen stays. Down past the five rows to Next, submit: the question, and Yes.
        Engine.RunSeconds(0.5f);
        Input("Confirm");
        Assert.True(Engine.RunUntil(() => results.LevelUpController.isActiveAndEnabled && EventSystem.current.currentSelectedGameObject != null
            && EventSystem.current.currentSelectedGameObject.name == "STR", 300));
        Input("Right", "Right");
        EventSystem.current.Submit();
        Engine.RunSeconds(0.5f);
        EventSystem.current.Submit();
        Engine.RunSeconds(0.5f);
        Assert.Equal(strength + 2, (int)Hero.BaseBattleAttributes[Calberix.core.Attribute.STR]);
        Assert.Equal(GameData.Level2Points - 2, Hero.AttributePoint);
        Assert.True(results.LevelUpController.isActiveAndEnabled);
        Input("Down", "Down", "Down", "Down", "Down");
        Assert.Equal("Next", EventSystem.current.currentSelectedGameObject.name);
        EventSystem.current.Submit();
        Engine.RunSeconds(0.5f);
        Assert.NotNull(ShownPopUp("L_FinishATPPrompt"));
        EventSystem.current.Submit();
        Engine.Step(2);
        Assert.Equal(GameData.Level2Points - 2, Hero.AttributePoint);

        Assert.True(Engine.RunUntil(Free, 3000), "not back in the world");
        Assert.Equal(GameData.DenRoom, AreaController.Instance.CurrPrefab.name);
        Assert.Equal(at, leader.transform.position);
        Assert.False(wolf.activeSelf);
        Assert.False(Battle.Instance != null && Battle.Instance.isActiveAndEnabled);
    }

    /// <summary>
    /// The command panel by the keys: as it opens on the attack, Return takes the attack (the game switches the
    /// main panel off first) into the target choice, which Backspace leaves for the panel; Q and Return on the enemy
    /// info's corner show the wolf's bar until Return; Return and Return on the wolf give the attack.
    /// </summary>
    [Fact]
    public void ReturnTakesTheHighlightedAttackAndTheInfoAndBackspaceLeavesTheTargetChoice()
    {
        NewGame();
        MeetWolf();
        GameObject main = Battle.CommandPanelGroup.transform.GetChild(0).gameObject, bar = Battle.StatusPanelGroup.EncounterBar.gameObject;
        Engine.RunSeconds(0.5f);
        Minigames.Tap(KeyCode.Return);
        Assert.False(main.activeSelf, "no target choice");
        Minigames.Tap(KeyCode.Backspace);
        Assert.True(Engine.RunUntil(() => main.activeSelf, 60), "not back on the panel");
        Minigames.Tap(KeyCode.Q);
        Minigames.Tap(KeyCode.Return);
        Assert.True(bar.activeSelf, "no enemy info");
        Minigames.Tap(KeyCode.Return);
        Assert.False(bar.activeSelf);
        Assert.True(Engine.RunUntil(() => main.activeSelf, 60), "not back on the panel");
        Minigames.Tap(KeyCode.Return);
        Minigames.Tap(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => Controller.phase != BattlePhase.Command, 600), "the attack was not taken");
        Assert.Equal((int)CommandTypes.Attack, Controller.CommandList.Find(c => c.attacker == Battle.charList[0]).commandData.CommandType);
    }

    /// <summary>With the leader on its last health point the wolf's first strike ends the game; Confirm goes to the title.</summary>
    [Fact]
    public void WhenThePartyFallsTheGameIsOverAndConfirmGoesBackToTheTitle()
    {
        NewGame();
        Hero.Health.Decrease(Hero.Health.Value - 1);
        MeetWolf();
        PlayTurns(3, Attack);
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.EndLose, 3000), "phase " + Controller.phase);
        Assert.Equal(BattlerState.Dead, Battle.charList[0].BattlerState);
        Assert.True(Battle.GameOverScreen.isActiveAndEnabled);

        Engine.RunSeconds(1);
        Assert.True(Battle.GameOverScreen.GameOverText.gameObject.activeInHierarchy, "no game-over image");
        Assert.Equal(Color.white, Battle.GameOverScreen.GameOverText.color);
        Input("Confirm");
        Assert.True(Game.RunUntilScene(TitleScene.Name), "scene " + Game.SceneName);
    }

    /// <summary>
    /// Flee: the down panel's right slot. Refused (at odds of none), the battle goes on to the next turn; granted
    /// (at sure odds), the party is back in the world with nothing won, and the wolf is gone from the den till the party
    /// has been out of it (the game's dungeon rule). The wolf met again in the same game is fought in the same pooled arena: the camera hands over, the command is asked and the attack (on the main panel, which the
    /// flee left off) is taken.
    /// </summary>
    [Fact]
    public void ThePartyRunsFromTheBattleWithTheFleeCommandOnceItIsGrantedAndFightsAgainInTheSameArena()
    {
        NewGame();
        GameObject wolf = MeetWolf();
        Battle arena = Battle;
        Assert.Equal(50, Battle.charList[0].FleeChance);
        Battle.charList[0].FleeChance = 0;
        PlayTurns(1, "Down", "Confirm", "Right", "Confirm");
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.Command, 3000), "the battle did not go on");
        Battle.charList[0].FleeChance = 100;
        PlayTurns(1, "Down", "Confirm", "Right", "Confirm");
        Assert.True(Engine.RunUntil(() => Game.InControl(), 3000), "not back in the world");
        Assert.Equal(0.0, PartyManager.Instance.WorldInfo.GetMonsterKillCount(GameData.TestWolf));
        Assert.Equal(1, Hero.Level);
        Assert.False(wolf.activeSelf);

        CalberixSharedEvents.Teleport(GameData.StartRoom + "," + GameData.StartPortal);
        Assert.True(Engine.RunUntil(() => AreaController.Instance.CurrPrefab.name == GameData.StartRoom && Free(), 3000));
        MeetWolf();
        Assert.Same(arena, Battle);
        PlayTurns(1, Attack);
        Assert.Equal((int)CommandTypes.Attack, Controller.CommandList.Find(c => c.attacker == Battle.charList[0]).commandData.CommandType);
    }

    /// <summary>
    /// Magic and the enemy's AI: a spell is only readied in the magic slot (2); it moves to the later slot of its
    /// shape (a single target goes to 4), so the leader's attack (slot 3) comes first, and then the spell lands.
    /// </summary>
    [Fact]
    public void AnEnemySpellIsReadiedFirstAndGoesOffAfterTheLeadersAttack()
    {
        NewGame(db =>
        {
            WolfPack(db).Formations[0].HealthMonster = 1000;
            WolfPack(db).Formations[0].Monster.EnemyType = EnemyType.Magic;
            WolfPack(db).Formations[0].Monster.EncounterMagics.Add(Bolt(db, Element.None));
        });
        MeetWolf();
        Battler hero = Battle.charList[0], wolf = Battle.encounterList[0];
        float health = hero.Health.Value;

        Engine.RunSeconds(0.5f);
        Input(Attack);
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.Battle, 600), "the command was not taken");
        BattleCommand spell = Controller.CommandList.Find(c => c.attacker == wolf);
        Assert.Equal((int)CommandTypes.Magic, spell.commandData.CommandType);
        Assert.Equal(2, spell.commandTurn);

        // Readied: the spell waits in slot 4 with its casting effect, nothing has landed yet.
        Assert.True(Engine.RunUntil(() => spell.isCasting, 600), "the spell was not readied");
        Assert.Equal(4, spell.commandTurn);
        Assert.Equal(BattlerState.Casting, wolf.BattlerState);
        Assert.Equal(health, hero.Health.Value);

        // The leader's attack goes first, then the spell.
        Assert.True(Engine.RunUntil(() => hero.Health.Value < health, 2000), "the spell did not land");
        Assert.DoesNotContain(Controller.CommandList, c => c.attacker == hero);
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.Command, 2000), "the turn did not end");
    }

    /// <summary>
    /// Items, spells and skills from the leader's left panel (the host's data): the start item on himself (the
    /// cursor starts on him) gives him its share of health and leaves the bag; the spell hurts the wolf; the bite takes
    /// its share of the wolf's most health and the strike its set damage, and after each the battle asks the next command.
    /// </summary>
    [Fact]
    public void TheLeftPanelsItemSpellAndSkillsActAndTheBattleGoesOn()
    {
        const int wolfHealth = 1000;
        NewGame(db => WolfPack(db).Formations[0].HealthMonster = wolfHealth);
        Hero.Health.Decrease(Hero.Health.Value / 2);
        MeetWolf();
        Battler hero = Battle.charList[0], wolf = Battle.encounterList[0];
        Assert.Equal(GameData.StartItemStack, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));

        float before = hero.Health.Value;
        PlayTurns(1, "Left", "Confirm", "Up", "Confirm", "Confirm");
        Assert.True(Engine.RunUntil(() => hero.Health.Value > before, 600), "the item did not heal");
        Assert.Equal(before + Mathf.Round(hero.Health.MaxValue * 10 / 100), hero.Health.Value, 1);
        Assert.Equal(GameData.StartItemStack - 1, PartyManager.Instance.Inventory.GetStackItem(GameData.StartItem));

        foreach (var (slot, damage) in new[] { ("Right", -1), ("Down", wolfHealth * GameData.BitePercent / 100), ("Left", GameData.StrikeDamage) })
        {
            Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.Command, 3000), "no command asked before " + slot);
            before = wolf.Health.Value;
            PlayTurns(1, "Left", "Confirm", slot, "Confirm", "Confirm");
            Assert.True(Engine.RunUntil(() => wolf.Health.Value < before, 600), slot + " did not hurt the wolf");
            if (damage > 0)
                Assert.Equal(before - damage, wolf.Health.Value);
        }
        Assert.True(Engine.RunUntil(() => Controller.phase == BattlePhase.Command, 3000), "the battle stopped in " + Controller.phase);
    }

    /// <summary>
    /// Runs until the ring of the timed hit or guard turns, and presses the button it shows while the marker is in
    /// the first good band (the arrow key of the battle's direction).
    /// </summary>
    static void PressInTheGoodBand(TimedHitController ring)
    {
        Assert.True(Engine.RunUntil(() => ring.OnTimed && Game.Get<int>(ring, "Phase") == 1, 600), "no ring");
        Vector2 band = Game.Get<Vector2>(ring, "_FirstGoodArea");
        // The marker turns a step a frame (six degrees); the press counts on the next frame.
        Assert.True(Engine.RunUntil(() => (360 - ring.HitIndicator.eulerAngles.z) % 360 is float at && at > band.x + 6 && at < band.y - 6, 120));
        Minigames.Tap(new[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow }[ring.hitButtonId]);
    }

    /// <summary>
    /// Timed hits and guards: on the leader's attack a ring turns once; let go round it is a miss, and the
    /// button it shows pressed while the marker is in a good band makes a good hit. A guard's ring, pressed so, makes a
    /// good guard.
    /// </summary>
    [Fact]
    public void AButtonPressedInTheRingsGoodBandMakesAGoodHitAndAGoodGuardAndNoPressAMiss()
    {
        NewGame(db => WolfPack(db).Formations[0].HealthMonster = 1000);
        MeetWolf();
        Battler hero = Battle.charList[0];
        TimedHitController ring = hero.TimedHit;

        PlayTurns(1, Attack);
        Assert.True(Engine.RunUntil(() => ring.OnTimed, 600), "no ring");
        Assert.True(Engine.RunUntil(() => !ring.OnTimed, 600));
        Assert.Equal(TimedHitState.Miss, ring.AttackHitState);

        PlayTurns(1, Attack);
        PressInTheGoodBand(ring);
        Assert.Equal(TimedHitState.Good, ring.AttackHitState);
        Assert.Equal(1, hero.GoodTimeHit);

        PlayTurns(1, "Down", "Confirm", "Up", "Confirm");
        PressInTheGoodBand(ring);
        Assert.Equal(TimedHitState.Good, ring.DefendHitState);
        Assert.Equal(2, hero.GoodTimeHit);
    }

    /// <summary>
    /// A single-target spell: power 30, always hits, never critical, cast with the pooled "Casting" effect and landing
    /// with "Bolt Melee".
    /// </summary>
    static Magic Bolt(Database db, Element element, int id = 7)
    {
        var bolt = new Magic
        {
            ID = id, Name = "Bolt" + id, Element = element, MagicTargetType = TargetType.Single,
            MagicDamageModifier = 30, HitPercentage = 100, CritPercentage = -1, CastingMagicEffect = "Casting", AttackMagicEffect = "Bolt",
        };
        db.MagicData.AddValue(bolt);
        return bolt;
    }

    /// <summary>
    /// A spell of the element a member is weak to does half again its damage, one of the element it is strong against
    /// half; a spell of no element does the plain damage.
    /// </summary>
    [Fact]
    public void SpellDamageFollowsTheElementCircle()
    {
        NewGame(db =>
        {
            db.ElementCircleData.AddValue(new ElementCircle { CurrentElement = Element.Fire, StrongerTo = Element.Air, WeakerTo = Element.Water });
            var wolf = WolfPack(db).Formations[0].Monster;
            wolf.EncounterMagics.Add(Bolt(db, Element.None, 7));
            wolf.EncounterMagics.Add(Bolt(db, Element.Water, 8));
            wolf.EncounterMagics.Add(Bolt(db, Element.Air, 9));
        });
        MeetWolf();
        Battler hero = Battle.charList[0], wolf = Battle.encounterList[0];
        var targets = new List<Battler> { hero };
        var damage = new List<float>();
        foreach (int magic in new[] { 7, 8, 9 })
        {
            hero.Health.Increase(1000);
            float before = hero.Health.Value;
            wolf.MagicAttack(magic, targets);
            damage.Add(before - hero.Health.Value);
        }
        Assert.Equal(new[] { damage[0], damage[0] * 1.5f, damage[0] * 0.5f }, damage);
    }

    /// <summary>The flee odds: more than five levels below the foes gives 20; exactly five below is still the even 50.</summary>
    [Fact]
    public void FleeOddsFollowTheLevelGapBetweenTheParties()
    {
        NewGame(db => WolfPack(db).Formations[0].Monster.baseLevel = 7);
        MeetWolf();
        Assert.True(Battle.battlerList.All(b => b.FleeChance == 20));

        NewGame(db => WolfPack(db).Formations[0].Monster.baseLevel = 6);
        MeetWolf();
        Assert.True(Battle.battlerList.All(b => b.FleeChance == 50));
    }

    /// <summary>A melee foe cannot reach past a living front-row member, and of those it can reach picks the weakest.</summary>
    [Fact]
    public void AMeleeEnemyCannotReachPastALivingFrontRowMemberAndPicksTheWeakestItCanReach()
    {
        // The companion joins in front of the leader.
        NewGame(db => Enumerable.Range(0, db.PartyData.Count).Select(db.PartyData.Get).First(p => p.ID == GameData.Companion).Formation = new Vector2(0, 1));
        PartyManager.Instance.AddNewCharacter(GameData.Companion);
        MeetWolf();
        Battler front = Battle.charList.Find(b => b.BattlePosition.y == 1), back = Battle.charList.Find(b => b.BattlePosition.y == 0);
        Battler wolf = Battle.encounterList[0];
        BattleAICommand ai = Battle.battleAICommand;

        Assert.True(ai.TController.canAttack(wolf, front));
        Assert.False(ai.TController.canAttack(wolf, back));

        // The back member is the weakest, but out of reach: the front one is chosen.
        back.Health.Decrease(back.Health.Value / 2);
        ((Encounter)wolf.Character).attackTarget = AttackTarget.LOWEST_CURRENT_HEALTH;
        ai.SelectedTargets = new List<Battler>();
        ai.AiBehaviour.FilteringTarget(wolf, Battle.charList);
        Assert.Equal(new[] { front }, ai.SelectedTargets);

        // With the front member down the back one is open.
        front.BattlerState = BattlerState.Dead;
        Assert.True(ai.TController.canAttack(wolf, back));
    }

    /// <summary>A foe whose rule is the members without a debuff picks the one with none and not the one with a debuff.</summary>
    [Fact]
    public void AFoeWhoseRuleIsTheMembersWithoutADebuffPicksTheOneWithNone()
    {
        NewGame();
        PartyManager.Instance.AddNewCharacter(GameData.Companion);
        MeetWolf();
        Battler debuffed = Battle.charList[0], clear = Battle.charList[1], wolf = Battle.encounterList[0];
        debuffed.BuffDebuffStat.Add(new Buff { StatusType = StatusType.Debuff });
        ((Encounter)wolf.Character).attackTarget = AttackTarget.NON_DEBUFFED_TARGET;
        BattleAICommand ai = Battle.battleAICommand;
        ai.SelectedTargets = new List<Battler>();
        ai.AiBehaviour.FilteringTarget(wolf, Battle.charList);
        Assert.Equal(new[] { clear }, ai.SelectedTargets);
    }

    [Fact]
    public void PhysicalDamageIsRolledAroundTheAttackMinusDefenceButNeverBelowATenth()
    {
        for (int i = 0; i < 20; i++)
            Assert.InRange(Formula.GetPhyDmg(100f, 20f), 71f, 93f);
        Assert.Equal(40f, Formula.GetPhyDmg(400f, 1000f));
    }

    [Fact]
    public void AGuardingMemberTakesHalfTheDamage()
    {
        NewGame();
        MeetWolf();
        Battler hero = Battle.charList[0], wolf = Battle.encounterList[0];
        float before = hero.Health.Value;

        hero.BattlerState = BattlerState.Guard;
        hero.ReceiveDamage(new Damage(false, 20), wolf, false);
        Assert.Equal(before - 10, hero.Health.Value);

        hero.BattlerState = BattlerState.Idle;
        hero.ReceiveDamage(new Damage(false, 20), wolf, false);
        Assert.Equal(before - 30, hero.Health.Value);
    }

    /// <summary>
    /// The damage numbers: a pop-up fades its text out before it goes back to the pool, and each showing, of a
    /// pooled pop-up used again too, starts with its text seen.
    /// </summary>
    [Fact]
    public void EachDamagePopUpStartsWithItsTextSeenThoughThePooledOneFadedOut()
    {
        NewGame(db => WolfPack(db).Formations[0].HealthMonster = 1000);
        MeetWolf();
        var shown = new HashSet<BattleTextPopUpPro>();
        var ever = new HashSet<BattleTextPopUpPro>();
        var alphas = new List<float>();
        int again = 0;
        Func<bool, bool> look = done =>
        {
            var now = UnityEngine.Object.FindObjectsOfType<BattleTextPopUpPro>();
            foreach (var popUp in now.Where(shown.Add))
            {
                if (!ever.Add(popUp))
                    again++;
                alphas.Add(popUp.GetComponentInChildren<TMPro.TextMeshProUGUI>().canvasRenderer.GetAlpha());
            }
            shown.IntersectWith(now);
            return done;
        };
        for (int turn = 0; turn < 4 && again == 0; turn++)
        {
            Assert.True(Engine.RunUntil(() => look(Controller.phase == BattlePhase.Command), 5000), "no command asked");
            Engine.RunSeconds(0.5f);
            Input(Attack);
            Assert.True(Engine.RunUntil(() => look(Controller.phase != BattlePhase.Command), 600), "the command was not taken");
        }
        Assert.True(again > 0, "no pop-up shown again");
        Assert.All(alphas, alpha => Assert.Equal(1f, alpha));
    }

    /// <summary>
    /// Guards against a spell on the whole party: a good guard halves the spell for the member who guards, and
    /// the member hit after him takes the spell's plain damage.
    /// </summary>
    [Fact]
    public void AGoodGuardSoftensASpellOnThePartyOnlyForTheMemberWhoGuards()
    {
        NewGame(db => WolfPack(db).Formations[0].Monster.EncounterMagics.Add(Bolt(db, Element.None)));
        PartyManager.Instance.AddNewCharacter(GameData.Companion);
        MeetWolf();
        Battler guard = Battle.charList.First(b => b.TimedHit != null), other = Battle.charList.First(b => b != guard);
        Battler wolf = Battle.encounterList[0];
        var party = new List<Battler> { guard, other };
        var damage = new List<float>();
        foreach (bool guarding in new[] { false, true })
        {
            guard.BattlerState = guarding ? BattlerState.Guard : BattlerState.Idle;
            guard.TimedHit.DefendHitState = TimedHitState.Good;
            party.ForEach(b => b.Health.Increase(1000));
            float before = other.Health.Value;
            wolf.MagicAttack(7, party);
            damage.Add(before - other.Health.Value);
        }
        Assert.True(damage[0] > 0);
        Assert.Equal(damage[0], damage[1]);
    }
}
