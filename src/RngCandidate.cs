/*
 * Picks weighted random items without replacement. Execute sorts candidates by RawChance, gives
 * each a cumulative range, rolls a value up to the total and takes the candidate whose range
 * contains it. For example, chances 1 and 3 give ranges [0,1] and [1,4], so a roll of 2.5 picks
 * the second candidate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RngCandidates {

    private List<RngCandidate> _Candidate;

    public RngCandidates()
    {
        _Candidate = new List<RngCandidate>();
    }

    public void Add(RngCandidate newCandidate)
    {
        _Candidate.Add(newCandidate);
    }

    public List<System.Object> Execute(int tries = 1)
    {
        List<System.Object> ret = new List<System.Object>();
        _Candidate =  _Candidate.OrderBy(x => x.RawChance).ToList();

        float max = 0.0f;
        foreach (RngCandidate candidate in _Candidate)
        {
            candidate.MinMax.x = max;
            max += candidate.RawChance;
            candidate.MinMax.y = max;
        }

        float rng = 0.0f;
        for (int i = 0; i < tries; i++)
        {
            rng = CalberixUtility.Random(0.0f, max);
            // Ranges are not recomputed after a pick is removed, so a later try can land in a
            // removed range and add nothing; the result can hold fewer than tries items.
            RngCandidate result = _Candidate.Find(o => o.MinMax.x <= rng && rng <= o.MinMax.y);
            if(result != null && result.Object != null)
            {
                ret.Add(result.Object);
                _Candidate.Remove(result);
            }
        }
        return ret;
    }
}

public class RngCandidate
{
    public System.Object Object;
    public Vector2 MinMax;
    public float RawChance;

    public RngCandidate(System.Object o, float chance)
    {
        Object = o;
        RawChance = chance;
    }
}
