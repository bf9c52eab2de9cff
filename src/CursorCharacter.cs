/// <summary>
/// Sets up a battler's target cursor. SetTargetCursor scales it, tints it with ListColor[idCol] and
/// turns on at most one particle effect: index 0 enables ParticleWeak, index 1 enables
/// ParticleResist, and any other index enables neither. Disabling the object turns both effects
/// off, so a reused cursor starts without particles.
/// </summary>
public class CursorCharacter : UnityEngine.MonoBehaviour {

    public UnityEngine.SpriteRenderer CursorImage;

    public System.Collections.Generic.List<UnityEngine.Color> ListColor;

    public UnityEngine.ParticleSystem ParticleWeak;
    public UnityEngine.ParticleSystem ParticleResist;

	void Awake () {
	}

    void Start ()
    {        
    }

    public void SetTargetCursor(int idCol, UnityEngine.Vector3 CursorSize)
    {
        transform.localScale = CursorSize;
		CursorImage.color = ListColor [idCol];
		if (idCol == 0 || idCol == 1) {
			if (idCol == 0)
            {
                ParticleWeak.gameObject.SetActive(true);
                ParticleResist.gameObject.SetActive(false);
            }
			else
            {
                ParticleWeak.gameObject.SetActive(false);
                ParticleResist.gameObject.SetActive(true);
            }
		} else {
            ParticleWeak.gameObject.SetActive(false);
            ParticleResist.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        ParticleWeak.gameObject.SetActive(false);
        ParticleResist.gameObject.SetActive(false);
    }
}
