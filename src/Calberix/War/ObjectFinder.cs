/*
 * Finds the collider closest to a transform within a 5-unit sphere on one named layer. It sorts
 * every overlapping collider by distance and returns the first, or null when none overlap. The
 * source is kept in a field because the comparison method reads it during the sort.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Calberix.War
{
    public class ObjectFinder
    {
        private Transform _Source;

        /// <summary>
        /// Search nearest transform in 5f range on the given layer
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public Transform FindNearestObject(Transform source) { return FindNearestObject(source, string.Empty); }
        public Transform FindNearestObject(Transform source,string layerMask)
        {
            _Source = source;

            // The mask holds only the bit of the named layer, so layerMask must name an existing
            // layer.
            Collider[] cols = Physics.OverlapSphere(_Source.position, 5f, 1 << LayerMask.NameToLayer(layerMask));
            if (cols.Length > 0)
            {
                Array.Sort<Collider>(cols, new System.Comparison<Collider>(Comparer));

                return cols[0].transform;
            }

            return null;
        }

        /// <summary>
        /// Orders colliders by ascending distance from the source, so cols[0] is the nearest; equal
        /// distances compare as 0.
        /// </summary>
        private int Comparer(Collider t1, Collider t2)
        {
            float distance1 = Vector3.Distance(_Source.transform.position, t1.transform.position);
            float distance2 = Vector3.Distance(_Source.transform.position, t2.transform.position);

            if (distance1 > distance2)
                return 1;

            if (distance1 < distance2)
                return -1;

            return 0;
        }
    }
}
