/*
 * UI panel where the player picks a war command for the character whose turn it is. Each time the
 * panel is enabled it polls every 0.1 s until the war data is complete. It then enables or greys
 * out each button from the character's AC and AP, the attack cost and an optional LimitedCommand.
 * Moving the cursor calls OnSelect, which fills in the cost, name and description. Confirming
 * calls ChooseCommand, which raises WarCommandSelected.
 */
using Calberix.core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Calberix.War
{

    public class WarCommandController : MonoBehaviour
    {
        public delegate void WarCommandSelect(WarCommand c);
        /// <summary>
        /// ChooseCommand only plays the confirm sound and sends the command when this delegate has
        /// a subscriber.
        /// </summary>
        public WarCommandSelect WarCommandSelected;

        /// <summary>
        /// Any value other than None puts the panel in limited mode, where only the button of this
        /// type is enabled, with no AC check.
        /// </summary>
        public WarCommand LimitedCommand;
        public RevolvingOptions Revolver;

        public Text SelectedActionName;
        public Text SelectedActionDesc;
        public Text CharAC;
        public Text CharMaxAC;
        public Text ACCost;

        public GameObject ArcanaReadyGlow;

        WaitForSeconds wait;
        public WarCommandButton[] CommandButton;
        /// <summary>
        /// Makes the font lookup run only on the first enable, not on every later one.
        /// </summary>
        bool fontSet;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void OnEnable()
        {
            if (!fontSet)
            {
                SelectedActionName.font = CalberixBackend.Instance.FindFont(SelectedActionName.font, true);
                SelectedActionDesc.font = CalberixBackend.Instance.FindFont(SelectedActionDesc.font, true);
                fontSet = true;
            }
            wait = new WaitForSeconds(0.1f);
            // Unity stops coroutines when the GameObject is deactivated, so each enable starts a
            // new poll.
            StartCoroutine(WaitAndStart());
        }

        IEnumerator WaitAndStart()
        {
            // Waiting here keeps CheckButtonIsValid from reading PlayedCharacter before the war
            // data is ready.
            while (!WarInfo.WarDataComplete())
            {
                yield return wait;
            }
            CheckButtonIsValid();
        }

        public void PutOnCharacter()
        {
            var rect = GetComponent<RectTransform>();
            var trans = WarInfo.TurnController.PlayedCharacter.GetComponentInChildren<RegObjDialogue>().transform;
            // Copies the world position of the character's RegObjDialogue child straight into the
            // panel's anchored position.
            rect.anchoredPosition3D = trans.position;
        }

        public void CheckButtonIsValid()
        {
            var ac = WarInfo.TurnController.PlayedCharacter.AC;
            var character = WarInfo.TurnController.PlayedCharacter;
            CharAC.text = ac.ToString();
            CharMaxAC.text = WarInfo.TurnController.PlayedCharacter.MaxAC.ToString();
            for (int i = 0; i < CommandButton.Length; i++)
            {
                // In limited mode, the Arcana glow is hidden whenever Arcana is not the allowed
                // command.
                if (LimitedCommand != WarCommand.None)
                {
                    //check limitation
                    if (CommandButton[i].CommandType != LimitedCommand)
                    {
                        CommandButton[i].CommandButton.interactable = false;
                        // This translucent dark grey marks a disabled button everywhere in this
                        // method.
                        CommandButton[i].Icon.color = new Color(0.2f, 0.2f, 0.2f, 0.3f);
                        if (CommandButton[i].CommandType == WarCommand.Arcana)
                        {
                            ArcanaReadyGlow.SetActive(false);
                        }
                    }
                    else
                    {
                        CommandButton[i].CommandButton.interactable = true;
                        CommandButton[i].Icon.color = Color.white;
                    }
                }
                else
                {
                    // Arcana needs full AP before its cost is checked; for example, AP 3 of 5
                    // disables it even when AC is enough.
                    if (CommandButton[i].CommandType == WarCommand.Arcana && character.AP < character.MaxAP)
                    {
                        ArcanaReadyGlow.SetActive(false);
                        CommandButton[i].CommandButton.interactable = false;
                        CommandButton[i].Icon.color = new Color(0.2f, 0.2f, 0.2f, 0.3f);
                        continue;
                    }
                    else if (CommandButton[i].CommandType == WarCommand.Attack)
                    {
                        // Attack uses the rising cost, not the table: with AC 2 and one attack
                        // already done this turn, the cost is 3 and the button is disabled.
                        if (AttackCost() <= ac)
                        {
                            CommandButton[i].CommandButton.interactable = true;
                            CommandButton[i].Icon.color = Color.white;
                        }
                        else
                        {
                            CommandButton[i].CommandButton.interactable = false;
                            CommandButton[i].Icon.color = new Color(0.2f, 0.2f, 0.2f, 0.3f);
                        }
                        continue;
                    }
                    else if (WarDB._Instance.WarCommandCostModels.Find(x => x.CommandType == CommandButton[i].CommandType).Cost <= ac)
                    {
                        // The glow appears only when Arcana is affordable and AP is full.
                        if (CommandButton[i].CommandType == WarCommand.Arcana && character.AP == character.MaxAP)
                        {
                            ArcanaReadyGlow.SetActive(true);
                        }
                        CommandButton[i].CommandButton.interactable = true;
                        CommandButton[i].Icon.color = Color.white;
                    }
                    else
                    {
                        if (CommandButton[i].CommandType == WarCommand.Arcana)
                        {
                            if (ArcanaReadyGlow.activeInHierarchy)
                            {
                                ArcanaReadyGlow.SetActive(false);
                            }
                        }
                        CommandButton[i].CommandButton.interactable = false;
                        CommandButton[i].Icon.color = new Color(0.2f, 0.2f, 0.2f, 0.3f);

                    }
                }
            }
        }

        /// <summary>
        /// The int comes from the UI and is cast to WarCommand, so it must match an enum value.
        /// </summary>
        public void ChooseCommand(int command)
        {
            if (WarCommandSelected != null)
            {
                WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Confirm);
                WarCommandSelected((WarCommand)command);
            }
        }

        /// <summary>
        /// Centres the revolver on the chosen option, then shows the details of every button whose
        /// type matches the number.
        /// </summary>
        public void OnSelect(int command)
        {
            WwiseManager.Instance.PlaySFX(WwiseManager.MinigameFX.War_Cursor);
            Revolver.ImmediatelySetMiddle(command);
            for (int i = 0; i < CommandButton.Length; i++)
            {
                if ((int)CommandButton[i].CommandType == command)
                {
                    if (CommandButton[i].CommandType == WarCommand.Attack)
                    {
                        // Shows the same dynamic cost that CheckButtonIsValid uses for Attack, so
                        // the displayed cost matches the enable rule.
                        ACCost.text = AttackCost().ToString();
                    }
                    else
                    {
                        ACCost.text = WarDB._Instance.WarCommandCostModels.Find(x => x.CommandType == CommandButton[i].CommandType).Cost.ToString();
                    }
                    // CommandName and Description are used as language keys, not as shown text.
                    SelectedActionName.text = CalberixBackend.Instance.GetLanguageData(CommandButton[i].CommandName, true);
                    SelectedActionDesc.text = CalberixBackend.Instance.GetLanguageData(CommandButton[i].Description, true);
                }
            }
        }

        int AttackCost()
        {
            // The base cost of 2 rises by one for each attack done this turn: the first attack
            // costs 2, the second 3, the third 4.
            return 2 + WarInfo.TurnController.CurrentTurnState.nAttackDone;
        }
    }

    [System.Serializable]
    public class WarCommandButton
    {
        public WarCommand CommandType;
        public Image Icon;
        public Button CommandButton;
        public string CommandName;
        public string Description;
    }

    [System.Serializable]
    public class WarCommandCost
    {
        public WarCommand CommandType;
        public int Cost;
    }
}
