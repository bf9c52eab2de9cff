/*
 * Writes the party's current chapter into ChapterText each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurrentChapter : MonoBehaviour
{
  public Text ChapterText;

  private void OnEnable()
  {
    ChapterText.text = PartyManager.Instance.State.currChapter.ToString();
  }
}
