/*
 * An item contract that takes data as an untyped object and can refresh its detail.
 */
using UnityEngine;

public interface IItem
{
    void SetData(object obj);
    void RefreshDetail();
}
