using UnityEngine;

public class TextTrigger : MonoBehaviour
{
    public LevelManager lvl;
    public int num;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "Player")
        {
            Debug.Log("Trigger");
            // ShowText returns false for any number other than the next one in order.
            if(lvl.ShowText(num))
            {
                // The collider is disabled only once its text has shown, so an out-of-order
                // trigger keeps retrying while the player stays inside.
                GetComponent<CircleCollider2D>().enabled = false;
            }
        }
    }
}
