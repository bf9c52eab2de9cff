/*
 * Serializable encounter party data. EncounterPartyDataModelTest groups monster placements with a
 * party type, flee permission, music, camera view and experience. Each EncounterFormationTest
 * places one EncounterDataModel at a grid position, with a level and optional health and attribute
 * overrides. AddFormation adds a placement after checking its position and the party size, and
 * reports the outcome as a numeric code.
 */
using System.Collections.Generic;
using UnityEngine;
using Calberix.core;
using Calberix.database;
using Calberix.battle;

namespace Calberix.database
{

	[System.Serializable]
	public class EncounterFormationTest
	{
		public EncounterDataModel Monster;
		public int MonsterLvl;
		public bool ReplaceHealth;
		public int HealthMonster;
		public Vector2 Position;
		public bool ReplaceAttributes;
		public List<BattleAttributeTest> EncounterBaseAttributes;

		public EncounterFormationTest()
		{
			this.EncounterBaseAttributes = new List<BattleAttributeTest>();
			// Each formation builds its own default EncounterDataModel, so Monster is not null
			// after construction.
			this.Monster = new EncounterDataModel();
			this.MonsterLvl = 0;
			this.HealthMonster = 0;
			this.Position = new Vector2(0, 1);
			this.ReplaceAttributes = false;
		}
	}

	[System.Serializable]
	public class EncounterPartyDataModelTest
	{
		public string _ID;
		public string Name;
		public PartyTypes partyType;
		public bool CanFlee;
		public WwiseManager.BGM Music;
		public BattleCameraController.CameraView View;
		public int ExperiencePoint;
		public List<EncounterFormationTest> Formations;
		/// <summary>
		/// Largest accepted position: x up to 4 and y up to 2, inclusive.
		/// </summary>
		public static readonly Vector2 MaxVector = new Vector2(4, 2);
		/// <summary>
		/// Upper bound on placements accepted by AddFormation.
		/// </summary>
		public static readonly int MaxFormation = 8;

		public enum PartyTypes
		{
			Normal,
			MiniBoss,
			Boss,
			MassiveNormal,
			MassiveMiniBoss,
			MassiveBoss
		}

		public EncounterPartyDataModelTest()
		{
			this._ID = string.Empty;
			this.Name = string.Empty;
			this.partyType = PartyTypes.Normal;
			this.CanFlee = true;
			this.Music = WwiseManager.BGM.Battle_BGM;
			this.View = BattleCameraController.CameraView.NormalViews;
			this.ExperiencePoint = 0;
			this.Formations = new List<EncounterFormationTest>();
		}

		/// <summary>
		/// Returns 0 when the formation is appended, 1 when Formations already holds MaxFormation
		/// entries, and 2 when the position exceeds MaxVector on either axis. The position test
		/// runs first, so an out-of-range position returns 2 even for a full party. Example:
		/// position (5, 1) returns 2, while (4, 2) passes the position test because the comparisons
		/// are strict greater-than.
		/// </summary>
		public int AddFormation(EncounterFormationTest encounterFormation)
		{
			if(encounterFormation.Position.x > MaxVector.x 
				|| encounterFormation.Position.y > MaxVector.y)
				return 2;
			if(this.Formations.Count == MaxFormation)
				return 1;

			this.Formations.Add(encounterFormation);
			
			return 0;
		}
	}
}
