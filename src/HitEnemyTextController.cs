/*
 * Pops a score number onto an enemy. SetText shrinks the text mesh to zero scale and sets the
 * digits. Update then grows it by 0.3 in x and y, at most once every 0.05 s, until its x scale
 * reaches 1.5. It holds that size for one second and destroys the object.
 */
using UnityEngine;

public class HitEnemyTextController : MonoBehaviour {
    private const float SHOW_TEXT_TIME = 1.0f;
    private float offsetScale = 0.0f;

    private tk2dTextMesh textMesh;
    private float lastUpdate;
	// Use this for initialization
	void Start () {
        offsetScale = 0.3f;
        if(textMesh == null) {
            textMesh = this.gameObject.GetComponent<tk2dTextMesh>();
        }
        lastUpdate = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
        if(textMesh.scale.x < 1.5f) {
            if(lastUpdate >= 0.05f) {
                textMesh.scale = new Vector3(textMesh.scale.x + offsetScale,
                                             textMesh.scale.y + offsetScale,
                                             textMesh.scale.z);
                textMesh.Commit();
                lastUpdate = 0.0f;
            }
        } else {
            if(lastUpdate >= SHOW_TEXT_TIME) {
                Destroy(this.gameObject);
            }
        }
        lastUpdate += Time.deltaTime;
	}

    public void SetText(int score) {
        // The mesh is fetched lazily here and in Start, because SetText can be called right after
        // Instantiate, before Start has run.
        if(textMesh == null) {
            textMesh = this.gameObject.GetComponent<tk2dTextMesh>();
        }
        textMesh.scale = new Vector3(0.0f, 0.0f, 1.0f);
        textMesh.text = score.ToString();
        textMesh.Commit();
    }
}
