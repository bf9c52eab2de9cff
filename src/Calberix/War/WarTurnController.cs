/*
 * Keeps the war's turn order as two queues of TurnData. ThisTurnDatas holds the characters still
 * to act this round, with index 0 treated as the acting one. NextTurnDatas collects those that
 * have acted, ordered by the AC they spent. Ending a turn moves an entry from the first queue to
 * the second and re-sorts it; once the current queue is empty, CheckTurnData swaps the next one
 * in. StartNewTurn then reads index 0 as PlayedCharacter, and every queue change is mirrored to
 * CardsController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Calberix.War
{
    public class WarTurnController : MonoBehaviour
    {
        #region public var
        /// <summary>
        /// Number of turn cards shown; HighlightCards only searches this many entries of the
        /// combined order.
        /// </summary>
        private const int SHOWN_CARDS = 8;

        public CardsController CardController;

        public WarCharacter PlayedCharacter;
        /// <summary>
        /// AC spent by PlayedCharacter since StartNewTurn zeroed it. CurrentCharacterSpendAC adds
        /// to it, and the parameterless EndCharacterTurn stores it as the entry's LastCost, which
        /// decides where the character sorts in the next round.
        /// </summary>
        private int PlayedCharacterCost;

        //battle specific var
        public int currentTurn;

        /// <summary>
        /// Per-turn flank list, rotation flag and attack count, all reset by StartNewTurn.
        /// </summary>
        public TurnState CurrentTurnState;
        /// <summary>
        /// Counts every accepted call to EndCharacterTurn across all rounds, while currentTurn
        /// counts rounds.
        /// </summary>
        private int totalUnitTurnCount;

        /// <summary>
        /// Characters whose cards HighlightCards switched on, so UnHighlightCards can switch
        /// exactly those off.
        /// </summary>
        private List<WarCharacter> HighlightedCharacters;
        #endregion

        public List<TurnData> ThisTurnDatas;
		public List<TurnData> NextTurnDatas;

        /// <summary>
        /// Must run before the other members, since it creates the lists. Opening entries all get
        /// LastCost -1, so the first round is ordered by AGI, then faction, then HashUniqueID.
        /// CheckTurnData runs before StartNewTurn so that an empty queue is swapped out before
        /// index 0 is read.
        /// </summary>
        public void Initiate()
        {
			ThisTurnDatas = new List<TurnData> ();
			NextTurnDatas = new List<TurnData> ();
			HighlightedCharacters = new List<WarCharacter>();

            //current characters
            List<WarCharacter> activeCharacter = new List<WarCharacter>(WarInfo.WarParticipant.ParticipantCondition.GetAllAliveCharacters());

            ThisTurnDatas = FirstCalculate(activeCharacter);

            totalUnitTurnCount = 0;
            currentTurn = 1;


            CheckTurnData();
            StartNewTurn();
            CardController.InitiateCard(ThisTurnDatas, NextTurnDatas);
        }

        /// <summary>
        /// Publishes this controller through WarInfo and subscribes to deaths; the listener is only
        /// added if EventManager exists at that moment.
        /// </summary>
        void OnEnable()
        {
            WarInfo.TurnController = this;

            if (EventManager.Instance)
            {
                EventManager.Instance.AddListener<WarCharacterDied>(CharacterDiedHandler);
            }
        }

        void OnDisable()
        {
            WarInfo.TurnController = null;
            CardController.ResetAllCards();

            if (EventManager.Instance)
            {
                EventManager.Instance.RemoveListener<WarCharacterDied>(CharacterDiedHandler);
            }
        }

        /// <summary>
        /// Call this method from whatever method that end the turn of the character
        /// </summary>
        /// <param name="uniqueCharacterID">UniqueCharacterID.</param>
        public void EndCharacterTurn(string uniqueCharacterID, int cost)
        {
            //keeping track of total unit turn elapsed
            totalUnitTurnCount++;
            // Outpost ownership is updated on every ended turn, before the queues change.
            WarInfo.GridController.OutpostController.UpdateOutpostsOwnership();

            TurnData endingTurn = ThisTurnDatas.Find(x => x.Character.UniqueID == uniqueCharacterID);

            // Find yields a default entry when no character matches, and the null Character check
            // catches that; the error branch leaves both queues unchanged.
            if ( endingTurn.Character != null )
            {
                ThisTurnDatas.RemoveAll(x => x.Character.UniqueID == uniqueCharacterID);
                endingTurn.LastCost = cost;
                NextTurnDatas.Add(endingTurn);

                // Only the next queue is re-sorted, so entries that spent 3, 1 and 2 AC end up
                // ordered 1, 2, 3. This method does not call StartNewTurn, so PlayedCharacter is
                // not changed here.
                NextTurnDatas = Recalculate(NextTurnDatas);
                CardController.ReconstructCard(ThisTurnDatas, NextTurnDatas);

                //checking whether all characters are done, going to the next turn
                CheckTurnData();
            }
            else
            {
                Debug.LogError("End Character Data Error : Can't find character in current turn");
            }
        }

        /// <summary>
        /// Ends PlayedCharacter's turn with the AC it spent since StartNewTurn.
        /// </summary>
        public void EndCharacterTurn()
        {
            EndCharacterTurn(PlayedCharacter.UniqueID, PlayedCharacterCost);
        }

        /// <summary>
        /// The dead character is removed from whichever queue holds it, and that queue is
        /// re-sorted. If it was the acting character, the round may now be empty, so CheckTurnData
        /// runs before StartNewTurn picks the new index 0.
        /// </summary>
        private void CharacterDiedHandler(WarCharacterDied e)
        {
            if ( ThisTurnDatas.Remove( ThisTurnDatas.Find(x=>x.Character.UniqueID == e.UniqueID) ) )
            {
                ThisTurnDatas = Recalculate(ThisTurnDatas);
            }
            else if ( NextTurnDatas.Remove( NextTurnDatas.Find(x=>x.Character.UniqueID == e.UniqueID) ) )
            {
                NextTurnDatas = Recalculate(NextTurnDatas);
            }

            CardController.DestroyCard(e.UniqueID);
            CardController.ReconstructCard(ThisTurnDatas, NextTurnDatas);

            if (e.UniqueID == PlayedCharacter.UniqueID) {
                CheckTurnDataAndStart ();
            }
        }

        /// <summary>
        /// The newcomer joins the current round with LastCost 2. Everything after index 0 is then
        /// re-sorted, so the acting character keeps its place: the newcomer sorts after waiting
        /// entries with LastCost -1 and before entries with 3.
        /// </summary>
        public void NewCharacterDeployed(WarCharacter wc)
        {
            TurnData td = new TurnData();
            td.Character = wc;
            td.LastCost = 2;
            ThisTurnDatas.Add(td);
            CardController.AddNewChar(wc);
            ThisTurnDatas = Recalculate(ThisTurnDatas, true);
            CardController.ReconstructCard(ThisTurnDatas, NextTurnDatas, true);
        }

        private List<TurnData> FirstCalculate(List<WarCharacter> activeCharacter)
        {
            List<TurnData> output = new List<TurnData>();
            for (int i = 0; i < activeCharacter.Count; i++)
            {
                TurnData td = new TurnData();
                td.Character = activeCharacter[i];
				td.LastCost = -1;
                output.Add(td); 
            }
			output.Sort(CompareByCost);
            return output;
        }

        /// <summary>
        /// Without ignoreFirst, the list is sorted in place and the same list is returned. With
        /// ignoreFirst, index 0 is kept and the rest is sorted into a new list, so callers must
        /// assign the result. The ignoreFirst path needs at least one entry.
        /// </summary>
        public List<TurnData> Recalculate(List<TurnData> turnDatas, bool ignoreFirst = false)
        {
            if (!ignoreFirst)
            {
                turnDatas.Sort(CompareByCost);   
            }
            else
            {
                List<TurnData> temp = turnDatas.GetRange(1, turnDatas.Count - 1);
                TurnData firstOne = turnDatas[0];
				temp.Sort(CompareByCost);
                temp.Insert(0, firstOne);
                turnDatas = temp;
            }
            return turnDatas;
        }

        /// <summary>
        /// Advances only when the current queue is empty: it increments currentTurn, copies the
        /// next queue into a separate list, calls NewTurn on each character and starts an empty
        /// next queue. Entries keep their LastCost, so the previous round's AC spending sets the
        /// new order.
        /// </summary>
        public void CheckTurnData()
        {
            if (ThisTurnDatas.Count <= 0)
            {
                currentTurn++;
                ThisTurnDatas = new List<TurnData>(NextTurnDatas);
                foreach (var item in ThisTurnDatas) {
                   item.Character.NewTurn();
                }
                NextTurnDatas = new List<TurnData>();
            }
        }

        private void CheckTurnDataAndStart()
        {
            CheckTurnData();
            StartNewTurn();
        }

        /// <summary>
        /// Disables the legend controller for characters that are not controllable and clears the
        /// per-turn state and spent AC. Reading index 0 throws if ThisTurnDatas is empty.
        /// </summary>
        public void StartNewTurn()
        {
            //looking for next character
            PlayedCharacter = ThisTurnDatas[0].Character;
            if (!PlayedCharacter.Controllable)
            {
                WarInfo.StateController.LegendController.isDisabled = true;
            }
            else
            {
                WarInfo.StateController.LegendController.isDisabled = false;
            }

            CurrentTurnState.FlankedGrids = new List<Grid>();
            CurrentTurnState.rotated = false;
            CurrentTurnState.nAttackDone = 0;

			PlayedCharacterCost = 0;
        }

        public WarCharacter GetNextTurnCharacter()
        {
            return ThisTurnDatas[0].Character;
        }

        /// <summary>
        /// The amount leaves the character's AC and is also recorded as the LastCost it will carry
        /// into the next round.
        /// </summary>
        public void CurrentCharacterSpendAC(int cost)
        {
            PlayedCharacter.AC -= cost;
			PlayedCharacterCost += cost;
        }

		/// <summary>
		/// Moves the given characters to the front of the current round in list order, taking them
		/// from the next queue if they have already acted. They get LastCosts below the -1 used at
		/// battle start, counting up: for 3 characters these are -4, -3 and -2, so later sorts keep
		/// them ahead and in this order. StartNewTurn then makes the first of them the acting
		/// character.
		/// </summary>
		public void FastenTurn (List<WarCharacter> newEarlyCharacters) {
			int earlyCost = -1 - newEarlyCharacters.Count;

			for (int i = 0; i < newEarlyCharacters.Count; i++)
			{
				TurnData currentCharacter = ThisTurnDatas.Find(x => x.Character.HashUniqueID == newEarlyCharacters[i].HashUniqueID);
				if ( currentCharacter.Character == null ) {
					currentCharacter = NextTurnDatas.Find(x => x.Character.HashUniqueID == newEarlyCharacters[i].HashUniqueID);
					NextTurnDatas.Remove (currentCharacter);
				} else {
					ThisTurnDatas.Remove (currentCharacter);
				}
				currentCharacter.LastCost = earlyCost;
				earlyCost++;

				// Inserting at i keeps the group in the order of newEarlyCharacters, ahead of
				// everyone else.
				ThisTurnDatas.Insert(i, currentCharacter);
			}
			CardController.ReconstructCard(ThisTurnDatas, NextTurnDatas);
			StartNewTurn ();
		}

        /// <summary>
        /// Order : 
        /// 1st : LastCost (Min First) 
        /// 2nd : AGI (Max First) 
        /// 3rd : Faction (Player First)  
        /// 4th : HashUniqueID (Min First) 
        /// </summary>
        /// <returns>The comparison result.</returns>
        /// <param name="t1">T1.</param>
        /// <param name="t2">T2.</param>
        private int CompareByCost(TurnData t1, TurnData t2)
        {
            // A character compares equal only to itself; other pairs never tie, because the last
            // step falls back to HashUniqueID. Example: with LastCost 2 on both sides, AGI 14 goes
            // before AGI 10.
            if (t1.Character.HashUniqueID == t2.Character.HashUniqueID)
            {
                return 0;
            }
            if (t1.LastCost > t2.LastCost)
            {
                return 1;
            }
            if (t1.LastCost < t2.LastCost)
            {
                return -1;
            }

            WarCharacter CharA=t1.Character, CharB=t2.Character;
            if (CharA.GetAGI() > CharB.GetAGI()) {
                return -1;
            }
            if (CharA.GetAGI() < CharB.GetAGI()) {
                return 1;
            }

            if (t1.Character.FactionType == WarFaction.Ally && t2.Character.FactionType != WarFaction.Ally) {
                return -1;
            }
            if (t1.Character.FactionType != WarFaction.Ally && t2.Character.FactionType == WarFaction.Ally) {
                return 1;
            }

            if (CharA.HashUniqueID > CharB.HashUniqueID) {
                return 1;
            }

            return -1;
        }

        public void HideCurrentTurnCard(){
            CardController.CurrentTurnCard.gameObject.SetActive(false);
        }

        /// <summary>
        /// Searches the first SHOWN_CARDS entries of the visible order, which runs on into the next
        /// round when fewer than SHOWN_CARDS remain in this one. Index 0 is skipped unless
        /// checkFromStart is set. Example: 3 left and 10 waiting gives 13 entries, so indices 1 to
        /// 7 are checked, and the loop stops once every character is found.
        /// </summary>
        public void HighlightCards( List<WarCharacter> characters, bool checkFromStart = false ){
            if (characters.Count == 0) {
                return;
            }

            List<TurnData> turnDataToCheck;
            if (ThisTurnDatas.Count < SHOWN_CARDS) {
                turnDataToCheck = new List<TurnData>(ThisTurnDatas);
                turnDataToCheck.AddRange(NextTurnDatas);
            } else {
                turnDataToCheck = ThisTurnDatas;
            }

            int shownCardsNum = Mathf.Min(SHOWN_CARDS, turnDataToCheck.Count);

            int charactersToCheck = characters.Count;
            WarCharacter wc;

            int counter = checkFromStart ? 0 : 1;
            for (int i = counter; i < shownCardsNum && charactersToCheck > 0; i++) {
                wc = characters.Find(x => x.HashUniqueID == turnDataToCheck[i].Character.HashUniqueID);
                if(wc != null){
                    CardController.SetCardHighlighted(wc.UniqueID, true);
                    HighlightedCharacters.Add(wc);
                    charactersToCheck--;
                }
            }
        }

        /// <summary>
        /// Turns off every card highlighted since the last call and forgets them.
        /// </summary>
        public void UnHighlightCards(){
            if (HighlightedCharacters != null){
                for (int i = 0; i < HighlightedCharacters.Count; i++) {
                    CardController.SetCardHighlighted(HighlightedCharacters[i].UniqueID, false);
                }
                HighlightedCharacters.Clear();
            }
        }

        //flank Section
        public bool checkFlank(Grid g, bool repeatable)
        {
            // Returns true when grid g has not been flanked yet this turn. Unless repeatable is
            // set, the grid is also recorded, so later checks return false until StartNewTurn
            // clears the list.
            if (CurrentTurnState.FlankedGrids.Find(x => x.ID == g.ID) == null) {
                if (!repeatable) {
                    CurrentTurnState.FlankedGrids.Add(g);
                }
                return true;
            }
            return false;
        }

        public int GetTotalUnitTurn()
        {
            return totalUnitTurnCount;
        }
    }
}
