/*
 * Shows a "deployed / max" counter and can flash it red then white. The blink sequence is built
 * once in Start and kept alive, so Redblink can replay it any number of times.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DeploymentPanel : MonoBehaviour 
{
    private int DeployedCount;
    private int MaxCount;
    public Text CountText;
    Sequence blink;

    void Start()
    {
        DeployedCount = 0;
        // Auto-kill is off and the sequence starts paused, so each Restart replays the 0.1-second
        // red-then-white flash from the start.
        blink = DOTween.Sequence().SetAutoKill(false).Pause();
        blink.Append(CountText.DOColor(Color.red, 0.05f));
        blink.Append(CountText.DOColor(Color.white, 0.05f));
    }

    public void InitDeployableCount(int max)
    {
        this.MaxCount = max;
        CountText.text = DeployedCount + " / " + MaxCount;
    }
	
    public void UpdateCount(int count)
    {
        this.DeployedCount = count;
        CountText.text = DeployedCount + " / " + MaxCount;
    }

    public void Redblink()
    {
        blink.Restart();
    }
}
