/*
 * Drives a turn-order strip of character cards. CardsController keeps a pool of Card objects split
 * between InactiveCards and ActiveCards. AddNewChar takes a pooled card, fills it through
 * Card.SetCard and activates it, while DestroyCard and ResetAllCards put cards back into the pool.
 * ReconstructCard walks the combined this-turn and next-turn lists and parents each character's
 * card under the CardParents slot matching its turn index, showing only the first eight. Each Card
 * eases its local position toward a target every frame, and SetHighlighted raises that target by
 * 40 units.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Calberix;
using Calberix.core;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace Calberix.War
{
    /// <summary>
    /// A single turn card; its Image and Text references must be set before SetCard or Reset is
    /// called, since both write to them directly.
    /// </summary>
    public class Card : MonoBehaviour
    {
        public Image Avatar;
        public Image BG;
        public Image Frame;
        public Image Textbox;
        public Text teamText;

        public CanvasGroup canvas;

        public WarCharacter CardCharacter;
        public bool IsHighlighted;

        /// <summary>
        /// Target local position that Update eases toward; only x and y are used, and the
        /// transform's own z is kept.
        /// </summary>
        Vector3 position;

        /// <summary>
        /// Clears the character, every sprite and the team letter; colours, canvas and the target
        /// position are left as they are.
        /// </summary>
        public void Reset()
        {
            CardCharacter = null;
            Avatar.sprite = null; BG.sprite = null; Frame.sprite = null; Textbox.sprite = null;
            teamText.text = string.Empty;

            IsHighlighted = false;
        }

        public void SetCard(WarCharacter character)
        {
            this.CardCharacter = character;
            // CardsController.SetCard writes canvas.alpha, so the CanvasGroup is looked up each
            // time a character is assigned.
            canvas = this.GetComponent<CanvasGroup>();

            //Avatar
            if (character.Avatar == null)
            {
                // With no portrait, the class icon is shown tinted black as a silhouette; the
                // white tint in the other branch undoes this when the card is reused.
                Avatar.sprite = character.ClassIcon;
                Avatar.color = Color.black;
            }
            else
            {
                Avatar.sprite = character.Avatar;
                Avatar.color = Color.white;
            }

            // Faction colour goes on background, frame and text box; the letter below maps Ally,
            // Enemy1 and Enemy2 to A, B and C, and any other faction to D.
            SetFrame(character.FactionType);

            //Team Name
            if (character.FactionType == WarFaction.Ally)
                teamText.text = "A";
            else if (character.FactionType == WarFaction.Enemy1)
                teamText.text = "B";
            else if (character.FactionType == WarFaction.Enemy2)
                teamText.text = "C";
            else teamText.text = "D";

            // Resetting the target makes a reused card settle at its slot's origin instead of
            // keeping an earlier highlight or position.
            position = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// Copies the character, sprites, colours and team letter from another card; Textbox.sprite
        /// and Avatar.color are not copied.
        /// </summary>
        public void CopyCard(Card copiedCard)
        {
            this.CardCharacter = copiedCard.CardCharacter;

            this.Avatar.sprite = copiedCard.Avatar.sprite;
            this.BG.sprite = copiedCard.BG.sprite;
            this.BG.color = copiedCard.BG.color;
            this.Frame.sprite = copiedCard.Frame.sprite;
            this.Frame.color = copiedCard.Frame.color;
            this.Textbox.color = copiedCard.Textbox.color;
            this.teamText.text = copiedCard.teamText.text;
        }

        /// <summary>
        /// Lighter refill used for CurrentTurnCard: it swaps the portrait and faction colours but
        /// leaves Avatar.color, the team letter and the target position untouched.
        /// </summary>
        public void SetTurnCard(WarCharacter character)
        {
            this.CardCharacter = character;

            if (CardCharacter.Avatar == null)
            {
                Avatar.sprite = CardCharacter.ClassIcon;
            }
            else
            {
                Avatar.sprite = CardCharacter.Avatar;
            }

            SetFrame(character.FactionType);
        }

        /// <summary>
        /// The colour comes from the TroopStarter reached through WarInfo; a faction outside the
        /// four listed keeps white.
        /// </summary>
        public void SetFrame(WarFaction faction)
        {
            Color selectedFrameColor = Color.white;

            if (faction == WarFaction.Ally)
                selectedFrameColor = WarInfo.WarParticipant.TroopStarter.AllyColor;
            else if (faction == WarFaction.Enemy1)
                selectedFrameColor = WarInfo.WarParticipant.TroopStarter.Enemy1Color;
            else if (faction == WarFaction.Enemy2)
                selectedFrameColor = WarInfo.WarParticipant.TroopStarter.Enemy2Color;
            else if (faction == WarFaction.Enemy3)
                selectedFrameColor = WarInfo.WarParticipant.TroopStarter.Enemy3Color;

            BG.color = selectedFrameColor;
            Frame.color = selectedFrameColor;
            Textbox.color = selectedFrameColor;
        }

        public void UpdateTurn(Transform parent)
        {
            this.transform.SetParent(parent);
        }

        /// <summary>
        /// Only the target changes here; Update moves the card, so a highlighted card rises 40
        /// units over several frames.
        /// </summary>
        public void SetHighlighted(bool toHighlight)
        {
            if (toHighlight)
            {
                IsHighlighted = true;
                position = new Vector3(0, 40, 0);
            }
            else
            {
                IsHighlighted = false;
                position = new Vector3(0, 0, 0);
            }
        }

        /// <summary>
        /// The Vector2 converts to a Vector3 with z 0, and Update ignores that z anyway.
        /// </summary>
        public void SetPosition(Vector2 newPosition)
        {
            position = newPosition;
        }

        private void Update()
        {
            // Each frame moves the card Time.deltaTime*5 of the remaining gap. At 60 fps that is
            // about 8 %, so a 40-unit rise covers about 3.3 units on the first frame and slows as
            // the card nears the target.
            Vector3 lerpPos = Vector3.Lerp(transform.localPosition, position, Time.deltaTime * 5f);
            this.transform.localPosition = new Vector3(lerpPos.x, lerpPos.y, transform.localPosition.z);
        }
    }

    /// <summary>
    /// Owns the card pool and maps turn order onto the CardParents slots; CurrentTurnCard is a
    /// separate card that shows whoever is at turn index 0.
    /// </summary>
    public class CardsController : MonoBehaviour
    {
        /// <summary>
        /// Turn indices at or beyond this limit are still parented but made fully transparent.
        /// </summary>
        public const int MAX_SHOWN_CARDS = 8;
        public Transform[] CardParents;
        public List<Card> InactiveCards;
        public List<Card> ActiveCards;
        public Card[] ShownCards;

        public Card CurrentTurnCard;
        /// <summary>
        /// Rebuilds the strip from scratch. Every active card returns to the pool, then one pooled
        /// card is filled for each turn entry in order, and the first entry also fills and shows
        /// CurrentTurnCard. The final placement reads the turn lists from WarInfo.TurnController,
        /// not from the arguments.
        /// </summary>
        public void InitiateCard(List<TurnData> thisTurnData, List<TurnData> nextTurnData)
        {
            // Earlier active cards go to the end of the pool, so AddNewChar, which takes from
            // index 0, reuses cards that were already inactive first.
            InactiveCards.AddRange(ActiveCards);
            ActiveCards = new List<Card>();
            ShownCards = new Card[8];

            IEnumerable<TurnData> turnData = thisTurnData.Concat(nextTurnData);
            for (int i = 0; i < turnData.Count(); i++)
            {
                AddNewChar(turnData.ElementAt(i).Character);
                if (i == 0)
                {
                    CurrentTurnCard.gameObject.SetActive(true);
                    CurrentTurnCard.SetTurnCard(turnData.ElementAt(i).Character);
                }
            }

            ReconstructCard(WarInfo.TurnController.ThisTurnDatas, WarInfo.TurnController.NextTurnDatas);
        }

        /// <summary>
        /// Equals min(ActiveCards.Count, 8): with 11 active cards it returns 8, and with 5 it
        /// returns 5.
        /// </summary>
        public int GetShownCardCount()
        {
            if (ActiveCards.Count >= MAX_SHOWN_CARDS)
                return MAX_SHOWN_CARDS;
            else
                return ActiveCards.Count;
        }

        /// <summary>
        /// Rearrange the turndata to cards
        /// </summary>
        /// <param name="thisTurnData"></param>
        /// <param name="nextTurnData"></param>
        /// <param name="ignoreFirst">Set to true for AI so the card won't flicker due to their fast turn count</param>
        public void ReconstructCard(List<TurnData> thisTurnData, List<TurnData> nextTurnData, bool ignoreFirst = false)
        {
            // Turn index i runs across both lists: with 3 entries this turn and 4 next turn, next
            // turn's entries take indices 3 to 6 and so slots 3 to 6.
            List<TurnData> totalTurnData = thisTurnData.Concat(nextTurnData).ToList();
            // Starting at 1 leaves slot 0 and CurrentTurnCard untouched for this call.
            int counter = ignoreFirst ? 1 : 0;

            for (int i = counter; i < totalTurnData.Count(); i++)
            {
                SetCard(totalTurnData[i].Character.UniqueID, i);
            }
        }

        /// <summary>
        /// Finds the active card by the character's UniqueID and does nothing when none matches, as
        /// for a character that got no pooled card.
        /// </summary>
        public void SetCard(string uniqueID, int turn)
        {
            Card card = ActiveCards.Find(x => x.CardCharacter.UniqueID == uniqueID);

            if (card != null)
            {
                // SetParent keeps the world position, so the card's local offset becomes its
                // distance from the new slot and Card.Update slides it in.
                card.UpdateTurn(CardParents[turn]);
                if (turn == 0)
                    CurrentTurnCard.SetTurnCard(card.CardCharacter);

                // Indices 0 to 7 are recorded in ShownCards at 0.75 alpha; later indices stay
                // parented at alpha 0, so CardParents needs one slot per turn entry.
                if (turn < MAX_SHOWN_CARDS)
                {
                    ShownCards[turn] = card;
                    card.canvas.alpha = 0.75f;
                }
                else
                    card.canvas.alpha = 0;
            }
        }

        /// <summary>
        /// When the pool is empty the character gets no card, and later lookups by its UniqueID
        /// find nothing.
        /// </summary>
        public void AddNewChar(WarCharacter newChar)
        {
            if (this.InactiveCards.Count > 0)
            {
                Card newCard = InactiveCards[0];
                newCard.SetCard(newChar);
                InactiveCards.Remove(newCard);
                newCard.gameObject.SetActive(true);
                ActiveCards.Add(newCard);
            }
        }

        /// <summary>
        /// Returns the card to the pool; a ShownCards entry that points at it stays until the next
        /// InitiateCard.
        /// </summary>
        public void DestroyCard(string uniqueID)
        {
            Card card = ActiveCards.Find(x => x.CardCharacter.UniqueID == uniqueID);

            if (card != null)
            {
                ActiveCards.Remove(card);
                card.gameObject.SetActive(false);
                InactiveCards.Add(card);
            }
        }

        /// <summary>
        /// Deactivates and pools every active card, then parks each pooled card at the origin of
        /// the slot with the same index, so CardParents needs at least as many entries as there are
        /// pooled cards.
        /// </summary>
        public void ResetAllCards()
        {
            for (int i = 0; i < ActiveCards.Count; i++)
            {
                ActiveCards[i].gameObject.SetActive(false);
                InactiveCards.Add(ActiveCards[i]);
            }

            ActiveCards.Clear();

            for (int i = 0; i < InactiveCards.Count; i++)
            {
                InactiveCards[i].transform.SetParent(CardParents[i]);
                InactiveCards[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }

            CurrentTurnCard.gameObject.SetActive(false);
        }

        public void SetCardHighlighted(string uniqueID, bool toHighlight)
        {
            Card card = ActiveCards.Find(x => x.CardCharacter.UniqueID == uniqueID);

            if (card != null)
            {
                card.SetHighlighted(toHighlight);
            }
        }

        /// <summary>
        /// Indexes ShownCards directly, so idx must be 0 to 7 and refer to a filled slot.
        /// </summary>
        public void SetCardHighlighted(int idx, bool toHighlight)
        {
            ShownCards[idx].SetHighlighted(toHighlight);
        }
    }
}
