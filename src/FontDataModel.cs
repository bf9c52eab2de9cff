/*
 * Serializable set of font assets for one Language: TextMeshPro font assets in the TMPro fields
 * and Unity UI Font assets in the UI fields. It has no constructor or logic, so the fields stay
 * null until assigned in the inspector or by code.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using Calberix.core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Sprites;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

[System.Serializable]
public class FontDataModel
{
	public Language Language;
	public TMP_FontAsset TMPro_AntiHistory;
	public TMP_FontAsset TMPro_AntiHistory_italic;
	public TMP_FontAsset TMPro_OptimusPrinceps;
	public TMP_FontAsset TMPro_Charcuterie;
	public Font UI_AntiHistory;
	public Font UI_OptimusPrinceps;
	public Font UI_OptimusPrincepsSemiBold;
}
