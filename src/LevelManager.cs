/*
 * Runs the level's scripted events by polling flags on the PlayerController on its own GameObject,
 * so it must share that object with the player and an AudioSource. Turning the lights on recolors
 * the lamp and picture. The boss flag swaps the TV sprites, plays the clip and starts a coroutine
 * that takes the camera, zooms in step by step and quits. ShowText lets trigger objects reveal
 * text entries strictly in sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{

    private PlayerController pc;

    public Camera camera;
    public SpriteRenderer lamp;
    public SpriteRenderer picture;
    public SpriteRenderer tvStatic;
    public SpriteRenderer tvBilly;

    public AudioClip billy;

    public List<GameObject> text;

    /// <summary>
    /// Index of the last text entry shown; starting at 0 means the first call ShowText accepts is
    /// for index 1, so entry 0 is never shown by it.
    /// </summary>
    private int previous;

    private bool end;
    // Start is called before the first frame update
    void Start()
    {
        previous = 0;
        end = false;
        pc = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        if(end)
        {
            return;
        }

        if(pc.triggerBoss)
        {
            tvStatic.enabled = false;
            tvBilly.enabled = true;
            
            // The playing check keeps the coroutine from being started again every frame while the
            // clip is still sounding.
            if(GetComponent<AudioSource>().isPlaying == false)
            {
                GetComponent<AudioSource>().PlayOneShot(billy);
                StartCoroutine(BillyCam());
            }
        }

        if(pc.lightsOn)
        {
            lamp.color = Color.yellow;
            picture.color = Color.white;
        }
    }

    /// <summary>
    /// Accepts only the next index, hides every entry and shows that one; with previous 2,
    /// ShowText(3) returns true, while ShowText(5) returns false and changes nothing. num must be a
    /// valid index into text.
    /// </summary>
    public bool ShowText(int num)
    {
        if(num == previous + 1)
        {
            foreach (GameObject t in text)
            {
                t.GetComponent<Text>().enabled = false;
            }
            text[num].GetComponent<Text>().enabled = true;
            previous = num;
            
            return true;
        }

        return false;
    }

    IEnumerator BillyCam()
    {
        foreach (GameObject t in text)
        {
            t.GetComponent<Text>().enabled = false;
        }
        // Disabled so its per-frame lerp stops moving the camera once the camera is reparented to
        // the TV.
        camera.GetComponent<CameraFollow>().enabled = false;
        yield return new WaitForSeconds(3.14f);
        camera.transform.parent = tvBilly.transform;
        camera.transform.localPosition = new Vector3(-0.8f, -0.7f, -12);
        camera.orthographicSize = 20;
        
        // From size 20 the view drops to 10, then by 1 each second down to 1, zooming closer each
        // time; the whole sequence lasts about 3.14 + 2.61 + 10 = 15.75 seconds before quitting.
        yield return new WaitForSeconds(2.61f);

        camera.orthographicSize = 10;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 9;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 8;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 7;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 6;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 5;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 4;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 3;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 2;

        yield return new WaitForSeconds(1f);

        camera.orthographicSize = 1;

        yield return new WaitForSeconds(1f);

        Application.Quit();
        
        // Stops Update from doing anything further.
        end = true;
    }
}
