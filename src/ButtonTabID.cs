/*
 * Button that reports its fixed IDNumber to whatever handler is attached to ButtonIDOnClick.
 */
using UnityEngine;

public class ButtonTabID : MonoBehaviour 
{
    public int IDNumber = 0;

    public delegate void onClickEvent(int ID);
    public onClickEvent ButtonIDOnClick;


    public void InvokeOnButtonIDOnClick()
    {
        // Without a subscriber the click is silently dropped.
        if (this.ButtonIDOnClick != null)
        {
            this.ButtonIDOnClick(IDNumber);
        }
    }

}
