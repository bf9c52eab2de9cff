/*
 * Wraps a Live2D model proxy. Init loads the model at a path and plays the normal motion. Win and
 * Lose play the smile and hurt motions, fetching the model first if none is cached.
 */
using UnityEngine;

public class ShoppingGameLive2d : MonoBehaviour
{
	[SerializeField]
	private LAppModelProxy live2D;

	private LAppModel live2Dmodel;

	public void Init(string path)
	{
		this.live2D.path = path;
		this.live2D.Init();
		this.live2Dmodel = this.live2D.GetModel();
		if (this.live2Dmodel != null)
		{
			this.live2Dmodel.setLipSync(false);
			this.live2Dmodel.StartMotion("normal", 0, 3);
		}
	}

	public void Win()
	{
		if (this.live2Dmodel == null)
		{
			this.live2Dmodel = this.live2D.GetModel();
		}
		this.live2Dmodel.setLipSync(false);
		this.live2Dmodel.StartMotion("smile", 0, 3);
	}

	public void Lose()
	{
		if (this.live2Dmodel == null)
		{
			this.live2Dmodel = this.live2D.GetModel();
		}
		this.live2Dmodel.setLipSync(false);
		this.live2Dmodel.StartMotion("hurt", 0, 3);
	}
}
