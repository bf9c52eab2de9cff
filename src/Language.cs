/*
 * Languages, with ENGLISH first at 0 and NONE last at 9.
 */
using UnityEngine;

public enum Language {
    ENGLISH, FRENCH, ITALIAN, GERMANY, SPANISH, JAPANESE, KOREAN, POLAND, CHINESE, NONE
}
