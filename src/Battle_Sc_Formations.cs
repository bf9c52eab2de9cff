using System;
using System.Collections.Generic;
using Calberix.core;
using UnityEngine;

[Serializable]
public class BattleFormation
{
    public Character Character;
    public Vector2 Position;

    public BattleFormation(Character character, Vector2 position)
    {
        this.Character = character;
        this.Position = position;
    }

    /// <summary>
    /// The formation template a member takes, by its attack type (CharacterAttackType's values); the
    /// player's attack type is the char code of its ID "0" (PartyManager.DeserializeFromSave).
    /// </summary>
    public enum FormationClass
    {
        Melee, Range, Caster, Player = '0'
    }

    /// <summary>
    /// The x of the player's cell in the front and the back row (melee members stand in row 1,
    /// BattleFormations.AddFormationByClass).
    /// </summary>
    public const int FrontRow = 1, BackRow = 0;

    /// <summary>
    /// Gives target the formation of source (its name and label); target keeps its Index.
    /// </summary>
    public static void Copy(ref BattleFormationModel target, BattleFormationModel source)
    {
        target.Name = source.Name;
        target.FormationLabel = source.FormationLabel;
    }
}

[Serializable]
public class BattleFormations
{
    [SerializeField]
    private List<BattleFormation> _Formations;

    /// <summary>
    /// Inclusive upper bounds of the party grid: x 0..2 and y 0..1, so six cells in all.
    /// </summary>
    public static readonly Vector2 MaxVector = new Vector2(2, 1);

    /// <summary>
    /// Capacity of the party, compared by equality, so the list must never grow past it by other
    /// means.
    /// </summary>
    public int MaxFormation = 3;

    public List<BattleFormation> Formations
    {
        get
        {
            return this._Formations;
        }
    }

    public BattleFormations()
    {
        _Formations = new List<BattleFormation>();
    }

    /// <summary>
    /// Puts each saved cell back: the formation holds the party members the models name, at their
    /// cells (AddFormation by ID; a model whose member is not in the party adds nothing).
    /// </summary>
    public void Copy(List<BattleFormationModel> cells)
    {
        _Formations.Clear();
        foreach (BattleFormationModel cell in cells)
        {
            AddFormation(cell.CharacterID, new Vector2(cell.X, cell.Y));
        }
    }

    /// <summary>
    /// Whether the member with this ID stands in the front or the back row's cell at y.
    /// </summary>
    public bool IsExist(string characterID, bool front, int y)
    {
        return _Formations.Exists(x => x.Character != null && x.Character._ID == characterID
            && x.Position.x == (front ? BattleFormation.FrontRow : BattleFormation.BackRow) && x.Position.y == y);
    }

    /// <summary>
    /// Takes out the entries whose character is missing or destroyed (a member that the party
    /// table places but the party does not hold).
    /// </summary>
    public void DestroyAllPlayer()
    {
        _Formations.RemoveAll(x => x.Character == null);
    }

    /// <summary>
    /// Places a party member at the cell, unless the member stands in the formation already (then
    /// it keeps its cell and 0 is returned); otherwise as AddFormation(Character, Vector2).
    /// </summary>
    public int AddFormation(MainCharacter member, Vector2 position)
    {
        if (member != null && _Formations.Exists(x => x.Character == member))
        {
            return 0;
        }
        return AddFormation((Character)member, position);
    }

    /// <summary>
    /// Returns whether this instance is max.
    /// </summary>
    /// <returns><c>true</c>, if max was ised, <c>false</c> otherwise.</returns>
    public bool IsMax()
    {
        // Equality rather than >= means a list filled past the limit by direct access reports
        // false.
        return (_Formations.Count == MaxFormation) ? true : false;
    }

    /// <summary>
    /// Adds the formation.
    /// </summary>
    /// <returns>0 if succesful
    ///          1 if there is not enough room in the formation formationList.
    ///          2 if the given vector2 is outside the bounds.
    ///          3 if the _ID given is not found</returns>
    /// <param name="mainCharacterID">Main character identifier.</param>
    /// <param name="position">Position.</param>
    public int AddFormation(string mainCharacterID, Vector2 position)
    {
        // Searches the whole party, not just the formation, so a member absent from the grid can
        // still be added.
        for (int i = 0; i < PartyManager.Instance.CharacterParty.Count; i++)
        {
            if (PartyManager.Instance.CharacterParty[i]._ID == mainCharacterID)
            {
                return this.AddFormation((Character)PartyManager.Instance.CharacterParty[i], position);
            }
        }
        // Code 3 is only returned here, when no party member has the given ID.
        return 3;
    }

    /// <summary>
    /// Adds the formation.
    /// </summary>
    /// <returns>0 if succesfull
    ///          1 if there is not enough room in the formation formationList
    ///          2 if the given vector2 is outside the bounds</returns>
    /// <param name="characterToAdd">Character to add.</param>
    /// <param name="position">Position.</param>
    public int AddFormation(Character characterToAdd, Vector2 position)
    {
        // Only upper bounds are checked; negative coordinates pass. The bounds check runs before
        // the capacity check, so an out-of-range position on a full list returns 2.
        if (position.x > BattleFormations.MaxVector.x || position.y > BattleFormations.MaxVector.y)
        {
            return 2;
        }
        if(_Formations.Count == MaxFormation)
        {
            return 1;
        }
        // Neither occupied cells nor repeated characters are rejected, so two entries may share a
        // cell or a character.
        _Formations.Add(new BattleFormation(characterToAdd, position));
        return 0;
    }

    /// <summary>
    /// Removes from formation by identifier.
    /// </summary>
    /// <returns>0 if successful<br/>
    ///          1 otherwise
    /// </returns>
    /// <param name="characterID">Character identifier.</param>
    public int RemoveFromFormationById(string characterID)
    {
        // Matches by ID and removes only the first match; throws if an entry holds a null
        // character.
        BattleFormation tempBattleMemberToRemove = _Formations.Find(x => x.Character._ID == characterID);
        if (tempBattleMemberToRemove != null)
        {
            _Formations.Remove(tempBattleMemberToRemove);
            return 0;
        }
        return 1;
    }

    /// <summary>
    /// Removes from formation.
    /// </summary>
    /// <returns>0 if successful<br/>
    ///          1 otherwise</returns>
    /// <param name="characterToRemove">Character to remove.</param>
    public int RemoveFromFormation(Character characterToRemove)
    {
        foreach (BattleFormation bMember in _Formations)
        {
            if (characterToRemove == bMember.Character)
            {
                // Returning straight after Remove keeps the foreach from continuing over a
                // modified list, which would throw.
                _Formations.Remove(bMember);
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Finds the party member in the formation list and sets
    /// that member to the new main character
    /// </summary>
    /// <returns>0 if successful.
    /// /// 1 if the member is not found</returns>
    /// <param name="toChar">The main character that will be replaced.</param>
    /// <param name="fromChar">The main character this party member is becoming.</param>
    public int SwapFormation(Character toChar, Character fromChar)
    {
        // Only the character is replaced; the entry keeps its grid position.
        foreach (BattleFormation cMember in _Formations)
        {
            if (cMember.Character._ID == toChar._ID)
            {
                cMember.Character = fromChar;
                return 0;
            }
        }
        return 1;
    }

    /// <summary>
    /// Swaps the formation by main character identifier.
    /// </summary>
    /// <returns>0 if succesfull
    ///          1 if fromCharId is not found in the formation list
    ///          2 if toCharId is not found in the formation list</returns>
    /// <param name="toCharId">To main character identifier.</param>
    /// <param name="fromCharId">From main character identifier.</param>
    public int SwapFormationByMainCharacterId(string toCharId, string fromCharId)
    {
        // Codes here are the reverse of SwapFormation's documented meaning: 2 when toCharId is
        // missing, 1 when fromCharId is missing.
        foreach (BattleFormation toFormation in _Formations)
        {
            if (toFormation.Character._ID == toCharId)
            {
                BattleFormation fromFormation;
                foreach (BattleFormation temp in _Formations)
                {
                    if (temp.Character._ID == fromCharId)
                    {
                        fromFormation = temp;
                        // Positions are exchanged while characters stay put, so each character
                        // moves to the other's cell. When both IDs are equal, the position is
                        // unchanged.
                        Vector2 swapPositionTemp = new Vector2(toFormation.Position.x, toFormation.Position.y);
                        toFormation.Position = new Vector2(fromFormation.Position.x, fromFormation.Position.y);
                        fromFormation.Position = new Vector2(swapPositionTemp.x, swapPositionTemp.y);
                        return 0;
                    }
                }
                return 1;
            }
        }
        return 2;
    }

    /// <summary>
    /// Clear the formation.
    /// </summary>
    public void Clear()
    {
        _Formations.Clear();
    }

    /// <summary>
    /// Adds a formation based on the type
    /// </summary>
    public void AddFormationByClass( MainCharacter newChar )
    {
        // Melee characters go to row 1 and every other type to row 0.
        int requiredPosY = -1;
        if ( newChar.CharacterAttackType == CharacterAttackType.Melee )
        {
            requiredPosY = 1;
        } else
        {
            requiredPosY = 0;
        }

        List<int> availablePosX = new List<int>();

        int i = 0;
        // Lists every column 0..MaxVector.x inclusive, e.g. 0, 1, 2 for a max x of 2.
        while( i <= MaxVector.x )
        {
            availablePosX.Add( i );
            i++;
        }

        for ( int j = 0; j < _Formations.Count; j++ )
        {
            if ( _Formations[ j ].Position.y == requiredPosY )
            {
                // Drops columns already used in the required row; other rows do not block a
                // column.
                availablePosX.Remove( ( int ) _Formations[ j ].Position.x );
            }
        }

        // If the row is full nothing is added. The return code of
        // AddFormation is ignored, so a full party adds nothing silently.
        if ( availablePosX.Count == 0 )
        {
            return;
        }
        AddFormation( newChar, new Vector2( availablePosX[ CalberixUtility.Random( 0, availablePosX.Count ) ], requiredPosY ) );
    }
}
