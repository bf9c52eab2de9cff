/*
 * Builds and runs one battle unit. Setup stores the unit's identity and calls SetData, which fills
 * stats in layers: fixed defaults, then the class table, then the unit's own data, where only
 * positive values replace what came before. The damage formulas read base stats plus the changes
 * kept in AttributeChanges, which buffs, field effects and defending add to and take back. Each
 * turn runs StartTurn, EndTurn and NewTurn, which share the turnStarted flag and the end-turn
 * marker.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Calberix.War {
	public class WarCharacter : MonoBehaviour, ISelectable {
		public string ID;
		/// <summary>
		/// Symbol made from ID by CalberixUtility.GetUniqueSymbol in Setup; HashUniqueID is made
		/// the same way from UniqueID.
		/// </summary>
		public double HashID;
		public string UniqueID;
		public double HashUniqueID;
		
		public Sprite Avatar;
		public Sprite ClassIcon;
		
		public string Name;
		
		public Health Health;
		public int MaxTroops;
		public int Troops;
		
		private int _AC;
		/// <summary>
		/// The setter clamps to 0..MaxAC using MaxAC as it stands at that moment, so MaxAC must be
		/// set before AC. Example: MaxAC 10, AC = 14 stores 10.
		/// </summary>
		public int AC {
			get {
				return _AC;
			} set {
				_AC = value;
				if (_AC < 0)
					_AC = 0;
				if (_AC > MaxAC)
					_AC = MaxAC;
			}
		}
		public int MaxAC;
		
		public int AP;
		public int MaxAP;
		
		public WarArcana Arcana;
		public WarClass WarClass;
		
		/// <summary>
		/// Values are boxed: STR, DEF, AGI, HIT, RangeAttack and ACRegen are read back with (int)
		/// and the two hidden flags with (bool), so each stored value must be exactly that type.
		/// </summary>
		public Dictionary<core.WarAttribute, object> Attributes;
		/// <summary>
		/// Changes added on top of the base stats; the GetModified* getters add them to the
		/// matching Attributes value.
		/// </summary>
		public Dictionary<core.WarAttribute, object> AttributeChanges;

		/// <summary>
		/// Share of the base stats last added to AttributeChanges by RegisterFieldStatChange; it is
		/// kept so the next call can subtract it again.
		/// </summary>
		public float FieldStatModifier;
		
		public List<PassiveTypeAndChance> Passive;
		
		public WarCharacterVisionHandler VisionHandler;
		public WarCharacterBuffHandler BuffHandler;
		
		public WarPawnModelVariation ModelVariation;
		
		public SmallHealthBar HealthBar;
		
		public HideableByFog hideable;
		
		public Transform ParticleSpot;
		
		public WarFaction FactionType;
		public WarAIType AIType;
		
		public GameObject EndTurnMarker;
		public GridLocalPosition CurrentGrid;
		
		public WarDirection SeeDirection;
		public WarDirection Direction { get { return SeeDirection; } set { SeeDirection = value; } }

		/// <summary>
		/// What other units' arcanas check on this unit (a knockback does not move a unit whose skill
		/// IsKnockback).
		/// </summary>
		public WarCharacterSkill Skill = new WarCharacterSkill();

		public bool Controllable;
		
		public bool IsDeployed;

		public bool turnStarted;

		public string HitParticleName;

		/// <summary>
		/// ID must be set before SetData, which looks the unit up by ID. Units that are not
		/// controllable start deployed and controllable ones start undeployed.
		/// </summary>
		public void Setup (string id, string uniqueID, WarFaction faction, bool controllable, WarAIType _aiType) {
			ID = id;
			UniqueID = uniqueID;
			HashID = CalberixUtility.GetUniqueSymbol (ID);
			HashUniqueID = CalberixUtility.GetUniqueSymbol (UniqueID);
			FactionType = faction;
			AIType = _aiType;
			Controllable = controllable;
			
			// SetData builds a new Attributes when a model is found; this empty one is left only
			// when no model matches the ID.
			Attributes = new Dictionary<core.WarAttribute, object>();
			
			if(!controllable)
				IsDeployed = true;
			else IsDeployed = false;
			
			if (ModelVariation != null) {
				ModelVariation.SetModel();
			}
			
			SetData ();
		}

		public string GetName () {
			return CalberixBackend.Instance.GetLanguageData (Name, true);
		}

        public void OnEnable() {
            Renderer[] children = gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < children.Length; ++i) {
                // Renderer.material gives each renderer its own material copy, so the slice value
                // is reset to 0 on every child when the object is enabled again.
                children[i].material.SetFloat("_SliceAmount", 0.0f);
            }

			EndTurnMarker.SetActive (false);
		}

		private void OnDisable () {
			if (HealthBar != null) {
				HealthBar.Detach ();
			}
		}
		
		/// <summary>
		/// When no data model has this ID, nothing below runs and the unit keeps its current
		/// values.
		/// </summary>
		private void SetData () {
			WarCharacterDataModel model = WarDB._Instance.WarCharacterDataModels.Find(x => CalberixUtility.CompareString (x.ID, ID));
			
			if( model != null ) {
				Name = model.Name;
				
				Avatar = model.Avatar;
				
				WarClass = model.Class;
				MaxAC = model.MaxAC;
				AC = 0;

				// This write is lost when Attributes is rebuilt below; the default below, the class
				// value or the model value sets ACRegen instead.
				Attributes[core.WarAttribute.ACRegen] = 3;

				MaxAP = model.MaxAP;
				AP = 0;

				Health.ChangeMaximumValue(100);
				Health.ChangeCurrentValue(100);

				MaxTroops = 100;
				Troops = 100;
				
				// default value
				Attributes = new Dictionary<core.WarAttribute, object>();
				Attributes[core.WarAttribute.STR] = 1;
				Attributes[core.WarAttribute.DEF] = 1;
				Attributes[core.WarAttribute.AGI] = 1;
				Attributes[core.WarAttribute.HIT] = 1;
				Attributes[core.WarAttribute.ACRegen] = 3;
				
				// clear attributes changes (buff)
				AttributeChanges = new Dictionary<core.WarAttribute, object>();
				AttributeChanges[core.WarAttribute.STR] = 0;
				AttributeChanges[core.WarAttribute.DEF] = 0;
				AttributeChanges[core.WarAttribute.AGI] = 0;
				AttributeChanges[core.WarAttribute.HIT] = 0;

				FieldStatModifier = 0.0f;
				
				// Get Class Data
				WarClassDataModel classData = WarDB._Instance.WarClassDataModels.Find(x => x.Class == model.Class);
				
				if( classData != null ) {
					Health.ChangeMaximumValue(classData.HP);
					Health.ChangeCurrentValue(classData.HP);
					Attributes[core.WarAttribute.STR] = classData.STR;
					Attributes[core.WarAttribute.DEF] = classData.DEF;
					Attributes[core.WarAttribute.AGI] = classData.AGI;
					Attributes[core.WarAttribute.HIT] = classData.HIT;
					Attributes[core.WarAttribute.RangeAttack] = classData.AttackRange;
					Attributes[core.WarAttribute.CanAttackHidden] = classData.CanAttackHidden;
					Attributes[core.WarAttribute.CanMoveHidden] = classData.CanMoveHidden;
					Attributes[core.WarAttribute.ACRegen] = classData.ACRegen;

					MaxAC = classData.MaxAC;

					ClassIcon = classData.ClassIcon;
					
					Passive = new List<PassiveTypeAndChance>();
					for(int i = 0; i < classData.PassiveSkill.Count; ++i)
						Passive.Add(new PassiveTypeAndChance(classData.PassiveSkill[i]));
					
					Troops = classData.Troops;
					MaxTroops = classData.Troops;
					HitParticleName = classData.HitParticleName;
				}
				
				// Override with character data
				AC = model.AC > 0 ? model.AC : 0;
				AP = model.AP > 0 ? model.AP : 0;
				
				if(model.HP > 0) {
					Health.ChangeMaximumValue(model.HP);
					Health.ChangeCurrentValue(model.HP);
				}
				
				if(model.STR > 0)
					Attributes[core.WarAttribute.STR] = model.STR;
				if(model.DEF > 0)
					Attributes[core.WarAttribute.DEF] = model.DEF;
				if(model.AGI > 0)
					Attributes[core.WarAttribute.AGI] = model.AGI;
				if(model.HIT > 0)
					Attributes[core.WarAttribute.HIT] = model.HIT;
				
				if(model.Troops > 0)
					Troops = model.Troops;

				if(model.ACRegen > 0)
					Attributes[core.WarAttribute.ACRegen] = model.ACRegen;

				if(model.MaxAC > 0) 
					MaxAC = model.MaxAC;


				// The model's passive list replaces the class list only when it has entries. With
				// no class data and no model passives, Passive keeps whatever it held before.
				if(model.PassiveSkill.Count > 0) {
					Passive = new List<PassiveTypeAndChance>();
					for(int i = 0; i < model.PassiveSkill.Count; ++i)
						Passive.Add(new PassiveTypeAndChance(model.PassiveSkill[i]));
				}

				// Units ignore these status
				if (WarClass == WarClass.Unknown) {
					Attributes[core.WarAttribute.RangeAttack] = model.AttackRange;
					Attributes[core.WarAttribute.CanAttackHidden] = model.CanAttackHidden;
					Attributes[core.WarAttribute.CanMoveHidden] = model.CanMoveHidden;
				}

				// An empty name keeps the class's particle name.
				if (!model.HitParticleName.Equals(string.Empty))
					HitParticleName = model.HitParticleName;

				BuffHandler.ClearBuffs ();
				
				// clear attributes changes (buff)
				AttributeChanges[core.WarAttribute.STR] = 0;
				AttributeChanges[core.WarAttribute.DEF] = 0;
				AttributeChanges[core.WarAttribute.AGI] = 0;
				AttributeChanges[core.WarAttribute.HIT] = 0;

				isDefending = false;
				
				// Check Arcana
				Arcana = new WarArcana(model.Arcana);

				turnStarted = false;
			}
		}

		/// <summary>
		/// Cuts max health by HPPenalty and STR, DEF, AGI and MaxTroops by StatPenalty, then
		/// refills health and troops. Example: max health 150 and HPPenalty 0.2 give 150 - 30 =
		/// 120; STR 20 and StatPenalty 0.25 give 15.
		/// </summary>
		public void SetPenalty(WarParticipantModel model) {
			this.Health.ChangeMaximumValue(Mathf.RoundToInt(Health.MaxValue - model.HPPenalty * Health.MaxValue));
			this.Health.ChangeCurrentValue(Health.MaxValue);
			this.Attributes[core.WarAttribute.STR] = Mathf.RoundToInt((int)this.Attributes[core.WarAttribute.STR] - model.StatPenalty * (int)this.Attributes[core.WarAttribute.STR]);
			this.Attributes[core.WarAttribute.DEF] = Mathf.RoundToInt((int)this.Attributes[core.WarAttribute.DEF] - model.StatPenalty * (int)this.Attributes[core.WarAttribute.DEF]);
			this.Attributes[core.WarAttribute.AGI] = Mathf.RoundToInt((int)this.Attributes[core.WarAttribute.AGI] - model.StatPenalty * (int)this.Attributes[core.WarAttribute.AGI]);
			MaxTroops = Mathf.RoundToInt(MaxTroops - model.StatPenalty * MaxTroops);
			Troops = MaxTroops;
		}
		
		public RetrieveableInfo RetrieveInfo () {
			RetrieveableInfo temp;
			
			temp.Character = this;
			temp.Grid = null;
			
			return temp;
		}
		
		public bool HasPassiveOfType(PassiveSkillType PassiveType) {
			return Passive.Find(x => x.Type == PassiveType) != null;
		}
		
		public int GetAGI () {
			return (int)Attributes[core.WarAttribute.AGI];
		}
		
		public int GetModifiedAGI () {
			return (int)Attributes[core.WarAttribute.AGI] + (int)AttributeChanges[core.WarAttribute.AGI];
		}
		
		public int GetSTR () {
			return (int)Attributes[core.WarAttribute.STR];
		}
		
		public int GetModifiedSTR () {
			return (int)Attributes[core.WarAttribute.STR] + (int)AttributeChanges[core.WarAttribute.STR];
		}
		
		public int GetDEF () {
			return (int)Attributes[core.WarAttribute.DEF];
		}
		
		public int GetModifiedDEF () {
			return (int)Attributes[core.WarAttribute.DEF] + (int)AttributeChanges[core.WarAttribute.DEF];
		}
		
		public int GetHIT () {
			return (int)Attributes[core.WarAttribute.HIT];
		}
		
		public int GetModifiedHIT () {
			return (int)Attributes[core.WarAttribute.HIT] + (int)AttributeChanges[core.WarAttribute.HIT];
		}
		
		public int GetAttackRange () {
			return (int)Attributes[core.WarAttribute.RangeAttack];
		}
		
		public int GetAttributeChange (core.WarAttribute attrib) {
			return (int)AttributeChanges[attrib];
		}
		
		public bool isVisible (){
			if(hideable != null)
				return hideable.seeThis.Count > 0;
			
			return true;
		}

		/// <summary>
		/// The amount removed is worked out from the current base stats, so it cancels the earlier
		/// change exactly only if those stats have not changed since. Example: STR 20 and an old
		/// modifier of 0.1 remove 2, then a new 0.25 adds 5, leaving a net +5.
		/// </summary>
		public void RegisterFieldStatChange(float statChange) {
			// deregister previous change
			AttributeChanges[core.WarAttribute.STR] = (int)AttributeChanges[core.WarAttribute.STR] - Mathf.RoundToInt(FieldStatModifier * GetSTR());
			AttributeChanges[core.WarAttribute.DEF] = (int)AttributeChanges[core.WarAttribute.DEF] - Mathf.RoundToInt(FieldStatModifier * GetDEF());
			AttributeChanges[core.WarAttribute.AGI] = (int)AttributeChanges[core.WarAttribute.AGI] - Mathf.RoundToInt(FieldStatModifier * GetAGI());

			// register new change
			FieldStatModifier = statChange;
			AttributeChanges[core.WarAttribute.STR] = (int)AttributeChanges[core.WarAttribute.STR] + Mathf.RoundToInt(FieldStatModifier * GetSTR());
			AttributeChanges[core.WarAttribute.DEF] = (int)AttributeChanges[core.WarAttribute.DEF] + Mathf.RoundToInt(FieldStatModifier * GetDEF());
			AttributeChanges[core.WarAttribute.AGI] = (int)AttributeChanges[core.WarAttribute.AGI] + Mathf.RoundToInt(FieldStatModifier * GetAGI());

		}

		private bool isDefending;
		/// <summary>
		/// Heals 6% of max health and adds 8% of MaxAP, rounded. Example: max health 200 gives 12,
		/// and MaxAP 50 gives 4, which ModifyAP still caps at MaxAP.
		/// </summary>
		public void Defend() {
			IncreaseHealth((int)Mathf.Round(0.06f * Health.MaxValue));
			ModifyAP((int)Mathf.Round(0.08f*MaxAP));
		}

		/// <summary>
		/// Takes back the defend bonuses, worked out from the current stats: 30% of DEF, another
		/// 20% of DEF for class value 0, and for a Pikeman 20 points of Counter chance and 20% of
		/// STR.
		/// </summary>
		public void endDefend(){
			if (isDefending) {
				AttributeChanges [core.WarAttribute.DEF] = (int)AttributeChanges [core.WarAttribute.DEF] - Mathf.RoundToInt (0.3f * GetDEF ());
				isDefending = false;
				if ((int)WarClass == 0) {
					AttributeChanges [core.WarAttribute.DEF] = (int)AttributeChanges [core.WarAttribute.DEF] - Mathf.RoundToInt (0.2f * GetDEF ());
				}
				if (WarClass == WarClass.Pikeman) {
					PassiveTypeAndChance counter = this.Passive.Find (x => x.Type == PassiveSkillType.Counter);
					if (counter != null) {
						counter.Chance -= 20;
					}
					AttributeChanges [core.WarAttribute.STR] = (int)AttributeChanges [core.WarAttribute.STR] - Mathf.RoundToInt (0.2f * GetSTR ());
				}
			}
		}
		
		/// <summary>
		/// With updateImmediately false the bar is left unchanged; UpdateSmallBar refreshes it
		/// later.
		/// </summary>
		public void DecreaseHealth (int value, bool updateImmediately = true) {
			Health.Decrease (value);
			
			if (updateImmediately)
				HealthBar.SetHealth (Health.Value / Health.MaxValue);
		}

		public void IncreaseHealth (int value, bool updateImmediately = true) {
			Health.Increase (value);
			
			if (updateImmediately)
				HealthBar.SetHealth (Health.Value / Health.MaxValue);
		}

		public void UpdateSmallBar () {
			HealthBar.SetHealth (Health.Value / Health.MaxValue);
		}

		public bool IsDead { get { return Health.IsDead; } }

		/// <summary>
		/// True while a move to another grid is still under way (its tween runs).
		/// </summary>
		public bool IsWalking { get { return DG.Tweening.DOTween.IsTweening (transform); } }

		/// <summary>
		/// Turns the unit on its grid to face the given way.
		/// </summary>
		public void SetupPosition (WarDirection direction) {
			WarInfo.MovementController.RotateObjectToSeeGridNeighbour (GetComponentInChildren<Rigidbody> ().transform, CurrentGrid.ParentGrid, direction);
		}

		public void NormalMoveToGrid (Grid grid) {
			WarInfo.MovementController.MoveCharacterPosition (this, grid);
		}

		public void KnockBackNavigateTo (Grid grid) {
			WarInfo.MovementController.KnockCharacterBack (this, grid);
		}

		/// <summary>
		/// Returns the change that was actually applied after clamping to 0..MaxAP. Example: AP 90,
		/// MaxAP 100 and value 20 set AP to 100 and return 10; AP 5 and value -8 set AP to 0 and
		/// return -5.
		/// </summary>
		public int ModifyAP(int value) {
			int before = AP;

			AP += value;
			if (AP > MaxAP) {
				AP = MaxAP;
				return MaxAP - before;
			}

			if (AP < 0) {
				AP = 0;
				return -before;
			}

			return AP - before;
		}
		
		public void DecreaseTroops (int value) {
			Troops -= value;
			if (Troops < 0)
				Troops = 0;
		}

		public void IncreaseTroops (int value) {
			Troops += value;
			if (Troops > MaxTroops)
				Troops = MaxTroops;
		}

		/// <summary>
		/// Destroyed and hidden roads block movement, and FlyingAndRangeOnly roads are open only to
		/// units with CanMoveHidden. Both this method and IsVisibleToAttack index Attributes by a
		/// hidden flag, which SetData sets only when class data exists or the class is Unknown;
		/// without it the lookup throws KeyNotFoundException.
		/// </summary>
		public bool IsVisibleToMove (GridConnection connection) {
			if (connection.RoadStatus == ConnectionStatus.Destroyed) {
				return false;
			}
			
			if (connection.RoadStatus == ConnectionStatus.FlyingAndRangeOnly) {
				if ((bool)Attributes[core.WarAttribute.CanMoveHidden]) {
					return true;
				} else {
					return false;
				}
			}			
			
			if (connection.RoadStatus == ConnectionStatus.Hidden || connection.RoadStatus == ConnectionStatus.HiddenFlying) {
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Same rules as IsVisibleToMove, but a FlyingAndRangeOnly road is opened by
		/// CanAttackHidden.
		/// </summary>
		public bool IsVisibleToAttack (GridConnection connection) {
			if (connection.RoadStatus == ConnectionStatus.Destroyed) {
				return false;
			}
			
			if (connection.RoadStatus == ConnectionStatus.FlyingAndRangeOnly) {
				if ((bool)Attributes[core.WarAttribute.CanAttackHidden]) {
					return true;
				} else {
					return false;
				}
			}			
			
			if (connection.RoadStatus == ConnectionStatus.Hidden || connection.RoadStatus == ConnectionStatus.HiddenFlying) {
				return false;
			}
			
			return true;
		}
		
		public bool CanMoveHidden () {
			return (bool)Attributes[core.WarAttribute.CanMoveHidden];
		}
		
		public bool CanAttackHidden () {
			return (bool)Attributes[core.WarAttribute.CanAttackHidden];
		}
		
		private float GetMorale () {
			return WarInfo.WarParticipant.Morale.Morale[FactionType];
		}
		
		/// <summary>
		/// True only when g is a direct neighbour of the unit's grid and lies in one of the
		/// directions that DirectionUtility returns for SeeDirection.
		/// </summary>
		public bool IsCharacterFacingGrid (Grid g) {
			WarDirection [] targetDir = DirectionUtility.GetDirectionNeighbour (SeeDirection);
			
			foreach (GridNeighbor ngh in CurrentGrid.ParentGrid.Neighbors) {
				if (ngh.NeighborGrid == g) {
					for (int i = 0; i < targetDir.Length; ++i) {
						if (targetDir [i] == ngh.Direction) {
							return true;
						}
					}
					return false; // character is setup so that opponent will never be in other neighbor direction. so this occupies that fail possibilities
				}
			}
			return false;
		}
		
		public bool IsGridInMeleeRange (Grid g) {
			return CurrentGrid.ParentGrid.Neighbors.Exists(x => x.NeighborGrid == g);
		}

		/// <summary>
		/// Worked example: modified STR 20, multiplier 1, target modified DEF 10, 100 troops and
		/// morale 8 give 30 - 10 + 10 + 2 = 32 for one target, and 32 × 0.75 = 24 for two. The
		/// result is never below 1.
		/// </summary>
		private int CalculateArcanaDamage (WarCharacter target, int targetNum, float multiplier) {
            int value = Mathf.RoundToInt(((GetModifiedSTR() * 1.5f * multiplier) - target.GetModifiedDEF() + Troops * 0.1f + (1 + GetMorale() / 8.0f)) * targetCountModifier(targetNum));
			if (value < 1)
				return 1;

			return value;
		}

		private int CalculateArcanaTroopDamage (WarCharacter target, int targetNum, float multiplier, int limit = -1) {
            // Worked example: general damage 32, target MaxTroops 100 and max health 100, morale 8
            // give 32 × 0.75 × 1 - 0.27, which rounds to 24. A limit of -1 means no cap, and the
            // minimum of 1 is checked after the limit.
            int value = Mathf.RoundToInt(CalculateArcanaDamage(target, targetNum, multiplier) * 0.75f * ((float)target.MaxTroops / target.Health.MaxValue) - (GetMorale()*1.5f/45f));
			if (limit > -1 && value > limit)
				return limit;

			if (value < 1)
				return 1;

			return value;
		}
		
		/// <summary>
		/// The target gains AP from the damage it took, using integer division. Example: genDmg 30
		/// gives 25 and trpDmg 24 gives 15.
		/// </summary>
		public void AttackedArcanaAPCharge (WarCharacter attacker, int genDmg, int trpDmg) {
			ModifyAP(genDmg*100/120);
			ModifyAP(trpDmg*100/160);
		}

		/// <summary>
		/// This overload recomputes both damages from the attacker's formulas, so the values are
		/// not capped to the target's remaining health or troops.
		/// </summary>
		public void AttackedArcanaAPCharge (WarCharacter attacker, int targetNum, float multiplier) {
			ModifyAP (Mathf.RoundToInt((attacker.CalculateArcanaTroopDamage (this, targetNum, multiplier) * 100 / 160)));
			ModifyAP(Mathf.RoundToInt((attacker.CalculateArcanaDamage (this, targetNum, multiplier) * 100 / 120)));
		}

		/// <summary>
		/// Each target takes the multi-target reduction for targets.Length. Damage is capped to
		/// what the target still has, AP is charged from the capped amounts before health drops,
		/// and health bars are left for UpdateSmallBar.
		/// </summary>
		public WarAttackData [] DealArcanaDamage (float multiplier, WarCharacter [] targets) {
			WarAttackData [] result = new WarAttackData [targets.Length];

			int genDmg, trpDmg;

			for (int i = 0; i < targets.Length; ++i) {
				genDmg = CalculateArcanaDamage (targets [i], targets.Length, multiplier);

				trpDmg = CalculateArcanaTroopDamage (targets [i], targets.Length, multiplier);
				if (trpDmg > targets [i].Troops)
					trpDmg = targets [i].Troops;

				if (genDmg > (int)targets [i].Health.Value)
					genDmg = (int)targets [i].Health.Value;

                targets[i].AttackedArcanaAPCharge(this, genDmg, trpDmg);

                targets [i].DecreaseHealth (genDmg, false);
				targets [i].DecreaseTroops (trpDmg);
				
				result [i] = new WarAttackData (true, genDmg, trpDmg, HitParticleName);
			}

			return result;
		}
		
		/// <summary>
		/// Handles one target at a time, while divisor lets the caller apply the reduction for a
		/// larger target count.
		/// </summary>
		public WarAttackData DealArcanaDamage (float multiplier, WarCharacter target, int divisor) {
			WarAttackData result;
						
			int genDmg = CalculateArcanaDamage (target, divisor, multiplier);
			
			int trpDmg = CalculateArcanaTroopDamage (target, divisor, multiplier);
			if (trpDmg > target.Troops)
				trpDmg = target.Troops;
			
			if (genDmg > (int)target.Health.Value)
				genDmg = (int)target.Health.Value;
			
			target.AttackedArcanaAPCharge (this, genDmg, trpDmg);

			target.DecreaseHealth (genDmg, false);
			target.DecreaseTroops (trpDmg);
			
			result = new WarAttackData (true, genDmg, trpDmg, HitParticleName);

			return result;
		}

		/// <summary>
		/// 1 target gives 1.0 and 2 give 0.75; any other count, including 0 or a negative one,
		/// gives 0.5.
		/// </summary>
		private float targetCountModifier (int targetCount) {
			if (targetCount == 1)
				return 1.0f;
			
			if (targetCount == 2)
				return 0.75f;
			
			return 0.5f;
		}

		public void ApplyBuff (WarBuff buff, bool fromArcana = false) {
			BuffHandler.ApplyBuff (buff, fromArcana);
		}
		
		public void EndTurn () {
			turnStarted = false;
			BuffHandler.HandleBuffAtEndTurn ();
			EndTurnMarker.SetActive (true);
            if (hideable != null)
            {
                // Puts the marker on the same layer as the fog-hideable object.
                CalberixUtility.SetLayer(EndTurnMarker, hideable.gameObject.layer);
            }
			
		}
		
		public void StartTurn () {
			// The turnStarted guard makes repeated calls in the same turn do nothing until EndTurn
			// clears the flag.
			if (!turnStarted) {
				// The buff is taken before HandleBuffAtStartTurn, so its duration is checked after
				// that call has run; when the duration is 0, AC still regenerates this turn.
				WarBuff buffEffect = BuffHandler.GetBuffOfType (WarBuffType.ActionSkipper);
				endDefend ();
				BuffHandler.HandleBuffAtStartTurn ();
				if (buffEffect==null || buffEffect.duration == 0) {
					AC += (int)Attributes [core.WarAttribute.ACRegen];
				}
				if (AC > MaxAC)
					AC = MaxAC;
				turnStarted = true;
			}
		}
		
		public void NewTurn () {
			EndTurnMarker.SetActive (false);
		}
	}
}
