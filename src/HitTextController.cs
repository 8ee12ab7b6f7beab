/*
 * Floating hit text that fades and drifts upward. SetText sizes the mesh by the score and sets the
 * digits. Every 0.05 s or more, Update lowers alpha by 0.05 and raises y by 0.004, and it destroys
 * the object once alpha is no longer above zero.
 */
using UnityEngine;

public class HitTextController : MonoBehaviour {
    private float offsetY = 0.0f;
    private float offsetAlpha = 0.0f;

    private tk2dTextMesh textMesh;
    private float lastUpdate;
    // Use this for initialization
    void Start () {
        offsetY = 0.004f;
        offsetAlpha = 0.05f;
        if(textMesh == null) {
            textMesh = this.gameObject.GetComponent<tk2dTextMesh>();
        }
        lastUpdate = 0.0f;
    }
	
    // Update is called once per frame
    void Update () {
        if(lastUpdate >= 0.05f) {
            // From full opacity this takes about twenty ticks, roughly one second and 0.08 units
            // of rise.
            if(textMesh.color.a > 0.0f) {
                textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, textMesh.color.a - offsetAlpha);
                this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, 
                                                                 this.gameObject.transform.position.y + offsetY, 
                                                                 this.gameObject.transform.position.z);
                textMesh.Commit();
            } else {
                Destroy(this.gameObject);
            }
            lastUpdate = 0.0f;
        }
        lastUpdate += Time.deltaTime;
    }

    public void SetText(int score) {
        if(textMesh == null) {
            textMesh = this.gameObject.GetComponent<tk2dTextMesh>();
        }
        // Bigger hits get bigger text: a score of 200 gives scale 0.6 and a score of 1000 gives
        // 1.0, while z stays at 1.
        float scale = 0.5f + 0.0005f * score;
        textMesh.scale = new Vector3(scale, scale, 1.0f);
        textMesh.text = score.ToString();
        textMesh.Commit();
    }
}
