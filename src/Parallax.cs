using UnityEngine;

public class Parallax : MonoBehaviour
{
    private GameObject[] bgElements;
    private GameObject[] middleElements;
    private Vector3 lastPos;

    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        // Only objects tagged "bg" at start are moved; ones added later are ignored.
        bgElements = GameObject.FindGameObjectsWithTag("bg");
        lastPos = this.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (GameObject g in bgElements)
        {
            // Each frame the tagged elements move opposite to this object's movement, scaled by
            // speed; with speed 0.5, a step of 2 moves them back 1.
            g.transform.Translate(-(this.transform.position - lastPos) * speed);
        }

        lastPos = this.transform.position;
    }
}
