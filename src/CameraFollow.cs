using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    public float speed;
    public Transform parent;
    public float y_offset;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 followPos = parent.transform.position;
        followPos.z = transform.position.z;
        followPos.y += y_offset;
        // Lerp factor is speed times frame time, so the camera closes that fraction of the gap
        // each frame; above 1 it overshoots.
        transform.position = Vector3.Lerp(transform.position, followPos, speed * Time.deltaTime);
    }
}
