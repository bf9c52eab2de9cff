using UnityEngine;
using System;

namespace Calberix.War
{
	/// <summary>
	/// War buff.
	/// </summary>
	[Serializable]
	public class WarBuff {
		public string							ID;
		/// <summary>
		/// The name.
		/// </summary>
		public string							Name;
		/// <summary>
		/// The is buff.
		/// </summary>
		public bool								IsBuff;
		/// <summary>
		/// The hash I.
		/// </summary>
		public double	HashID;

		/// <summary>
		/// The type.
		/// </summary>
		public WarBuffType		Type;

		/// <summary>
		/// The attribute modified.
		/// </summary>
		public Calberix.core.WarAttribute	AttributeModified;
		/// <summary>
		/// The passive modified.
		/// </summary>
		public PassiveSkillType	PassiveModified;

		/// <summary>
		/// The modifier.
		/// </summary>
		public float			modifier;

		/// <summary>
		/// The trigger type.
		/// </summary>
		public WarBuffTriggerType triggerType;

		/// <summary>
		/// The icon.
		/// </summary>
		public Sprite			Icon;

		/// <summary>
		/// Gets or sets the popup.
		/// </summary>
		/// <value>The popup.</value>
		public string			popupText;

		/// <summary>
		/// Gets or sets the color of the popup red.
		/// </summary>
		/// <value>The color of the popup red.</value>
		public float			popupColor_R;

		/// <summary>
		/// Gets or sets the color of the popup green.
		/// </summary>
		/// <value>The color of the popup green.</value>
		public float			popupColor_G;

		/// <summary>
		/// Gets or sets the color of the popup blue.
		/// </summary>
		/// <value>The color of the popup blue.</value>
		public float			popupColor_B;

		/// <summary>
		/// This is filled only by Init, from the three popupColor_ fields. Each channel uses the 0
		/// to 1 range of Color.
		/// </summary>
		public Color			popupColor;

		/// <summary>
		/// The duration.
		/// </summary>
		public int				duration;

		private OnStartTurn		OnStart;

		/// <summary>
		/// Initializes a new instance of the <see cref="Calberix.War.WarBuff"/> class.
		/// </summary>
		public WarBuff() {
			// The popup channels start at 0, so Init before any edit gives a black popup colour.
			ID = string.Empty;
			Name = string.Empty;
			Type = WarBuffType.None;
			IsBuff = false;
			AttributeModified = core.WarAttribute.STR;
			PassiveModified = PassiveSkillType.SPCharge;
			modifier = 0f;
			triggerType = WarBuffTriggerType.Ongoing;
			Icon = new Sprite ();
			duration = 0;
			popupText = string.Empty;
			popupColor_R = 0f;
			popupColor_G = 0f;
			popupColor_B = 0f;
			RegisterStartEffect ();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Calberix.War.WarBuff"/> class.
		/// </summary>
		/// <param name="wb">Wb.</param>
		public WarBuff(WarBuff wb) {
			// Icon is copied as a reference. popupColor is copied directly, but the three _R, _G
			// and _B fields are not. Calling Init on the copy would rebuild popupColor from zeros.
			ID = wb.ID;
			HashID = wb.HashID;
			Name = wb.Name;
			Type = wb.Type;
			IsBuff = wb.IsBuff;
			AttributeModified = wb.AttributeModified;
			PassiveModified = wb.PassiveModified;
			modifier = wb.modifier;
			triggerType = wb.triggerType;
			Icon = wb.Icon;
			duration = wb.duration;
			popupText = wb.popupText;
			popupColor = wb.popupColor;
			RegisterStartEffect ();
		}

		/// <summary>
		/// Call after ID and the colour channels are set. HashID comes from ID, and popupColor from
		/// the channels.
		/// </summary>
		public void Init() {
			HashID = CalberixUtility.GetUniqueSymbol (ID);
			popupColor = new Color (popupColor_R, popupColor_G, popupColor_B);
		}

		public delegate void OnStartTurn(WarCharacter buffedChar);

		/// <summary>
		/// Does nothing when no start-of-turn handler is assigned.
		/// </summary>
		public void OnStartTurnEffect(WarCharacter buffedChar) {
			if (OnStart != null) {
				OnStart(buffedChar);
			}
		}

		/// <summary>
		/// popupText is a language key, not display text. It is resolved through the backend.
		/// </summary>
		public string GetPopup() {
			return CalberixBackend.Instance.GetLanguageData (popupText, true);
		}

		public void RegisterStartEffect() {
		}

		private void PoisonEffect (WarCharacter wc) {
		}
	}
}
