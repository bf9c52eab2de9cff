/*
 * Levels start at 1, so default(ErrorLevel) is 0, which names no member.
 */
using UnityEngine;

public enum ErrorLevel {
	ErrorLevel_Message = 1,
    ErrorLevel_Error = 2,
    ErrorLevel_All = 3
}
