/*
 * Supplies class matchup damage multipliers and the strength and weakness icons shown for each
 * class. A 7x7 matrix is indexed by the attacker's and defender's WarClass values and holds 1, -1,
 * 2 or 0. GetModifier turns these into 1.5, 0.6, 2 and 1. Once WarInfo.GridController exists, icon
 * lists are built per class from the matrix and from the grid terrain modifiers. Only then does
 * the component publish itself to WarInfo, which WarDataComplete waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.War {

    public class WarStrengthWeakness : MonoBehaviour {

        /// <summary>
        /// Must equal the matrix size and the count of WarClass values, since the icon loop casts 0
        /// through 6 to WarClass.
        /// </summary>
        private int ClassesCount = 7;
        private float StrongMultiplier = 1.5f;
        private float WeakMultiplier = .6f;

        /// <summary>
        /// Row and column order must follow WarClass's numeric order, because both are indexed by
        /// casting the enum.
        /// </summary>
        private int[] MercenaryClassMod = new int[] { 0, 1, -1, 1, -1, -1, 0 };
        private int[] BanditClassMod = new int[] { -1, 0, 1, -1, 1, -1, 0 };
        private int[] PikemanClassMod = new int[] { 1, -1, 0, 1, -1, -1, 0 };
        private int[] CavalryClassMod = new int[] { -1, 1, -1, 0, 1, -1, 0 };
        private int[] ArcherClassMod = new int[] { 1, -1, 1, -1, 0, 2 ,0};
        private int[] GryphonClassMod = new int[] { 1, 1, 1, 1, -1, 0, 0 };

        /// <summary>
        /// The default zeros give every matchup in this row a modifier of 1 and add no icons.
        /// </summary>
        private int[] UnknownClassMod = new int[ 7 ];
        private int[][] ClassModMatrix;
        private Dictionary<WarClass, List<Sprite>> ClassesStrengthIcons;
        private Dictionary<WarClass, List<Sprite>> ClassesWeaknessIcons;

        public List<ClassIcon> ClassIcons;
        /// <summary>
        /// This wait object is reused for each poll while GridController is still unset.
        /// </summary>
        WaitForSeconds wait = new WaitForSeconds(0.001f);

        [Serializable]
        public struct ClassIcon {
            public WarClass WClass;
            public Sprite Icon;
        }

        #region unity function

        private void Awake() {
            ClassModMatrix = new int[][] { MercenaryClassMod, BanditClassMod, PikemanClassMod, CavalryClassMod, ArcherClassMod,GryphonClassMod, UnknownClassMod };
        }

        private void OnEnable() {
            // The dictionaries are recreated on every enable so that the Dictionary.Add calls in
            // RegisterAllIcons do not hit duplicate keys.
            ClassesStrengthIcons = new Dictionary<WarClass, List<Sprite>>();
            ClassesWeaknessIcons = new Dictionary<WarClass, List<Sprite>>();

            StartCoroutine(WaitForGridController());
        }

        private void OnDisable() {
            // Unpublishing makes WarDataComplete report false again.
            WarInfo.WarStrengthWeakness = null;
        }

        IEnumerator WaitForGridController() {
            while(WarInfo.GridController == null) {
                yield return wait;
            }

            for(int i=0; i<ClassesCount; i++) {
                RegisterAllIcons((WarClass)i);
            }
            
            WarInfo.WarStrengthWeakness = this;
        }

        #endregion

        /// <summary>
        /// first in the pair is for strength, second in the pair is for weakness
        /// </summary>
        /// <param name="wclass"></param>
        private void RegisterAllIcons(WarClass wclass) {
            List<Sprite> ss = new List<Sprite>();
            List<Sprite> sw = new List<Sprite>();
            for(int i = 0; i < ClassesCount; i++) {
                if(ClassModMatrix[(int)wclass][i] > 0) {
                    // Any positive entry, including 2, counts as a strength. On this struct list,
                    // Find yields a default entry with a null icon when nothing matches.
                    ss.Add(ClassIcons.Find(x => (int)x.WClass == i).Icon);
                }
                else if(ClassModMatrix[(int)wclass][i] < 0) {
                    sw.Add(ClassIcons.Find(x => (int)x.WClass == i).Icon);
                }
            }

            GridController gc = WarInfo.GridController;
            for(int i = 0; i < gc.GridTypes.Length; i++) {
                // Terrain types where the class gets a positive stat modifier count as strengths,
                // and negative ones as weaknesses.
                if(gc.GetStatModifier(wclass, gc.GridTypes[i].Type) > 0) {
                    ss.Add(gc.GridTypes[i].NodeIcon);
                }
                else if(gc.GetStatModifier(wclass, gc.GridTypes[i].Type) < 0) {
                    sw.Add(gc.GridTypes[i].NodeIcon);
                }
            }

            ClassesStrengthIcons.Add(wclass, ss);
            ClassesWeaknessIcons.Add(wclass, sw);
        }

        public float GetModifier(WarClass attacker, WarClass defender) {
            // For example, row 4 column 5 holds 2, so that pair returns 2, while row 2 column 3
            // holds 1 and returns 1.5.
            if(ClassModMatrix[(int)attacker][(int)defender] == 1) {
                return StrongMultiplier;
            }
            else if(ClassModMatrix[(int)attacker][(int)defender] == -1) {
                return WeakMultiplier;
            }
            else if (ClassModMatrix[(int)attacker][(int)defender] == 2) {
                return 2;
            }

            return 1;
        }

        /// <summary>
        /// if want to use different icon instead of class it self, use this
        /// </summary>
        /// <param name="wclass"></param>
        /// <returns></returns>
        public Sprite GetClassIcon(WarClass wclass) {
            return ClassIcons.Find(x => x.WClass == wclass).Icon;
        }

        public List<Sprite> GetClassStrengthIcon(WarClass wclass) {
            // Valid only after WaitForGridController has run, because the dictionary indexer
            // throws for a missing class.
            return ClassesStrengthIcons[wclass];
        }

        public List<Sprite> GetClassWeaknessIcon(WarClass wclass) {
            return ClassesWeaknessIcons[wclass];
        }
    }

}
