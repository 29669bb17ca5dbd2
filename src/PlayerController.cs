/*
 * Moves a 2D player by writing Rigidbody2D velocity from the horizontal axis and feeds the walking
 * and grounded animator flags. On the ground, input sets the velocity outright and jumping adds to
 * it. In the air, input nudges the velocity and is clamped to the walk speed. Collision callbacks
 * keep grounded in step with floor contact. Trigger callbacks set lightsOn and then triggerBoss,
 * which LevelManager polls.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    private Animator anim;
    private SpriteRenderer sprite;
    private Rigidbody2D body;

    public SpriteRenderer flashlight;

    public float deadzone;
    public bool grounded;
    public float speed;
    public float jumpSpeed;
    public float airControl;

    public AudioClip click;

    public bool lightsOn;

    public bool triggerBoss;

    void Start()
    {
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Once the boss sequence starts, input is ignored and only vertical velocity is kept, so
        // the player can still fall.
        if(triggerBoss)
        {
            //Idle Animation
            anim.SetBool("walking", false);
            body.velocity = Vector2.up*body.velocity.y;
            return;
        }
        float mov = Input.GetAxis("Horizontal");

        //On floor
        if (grounded)
        {
            //Movement deadzone
            if (Mathf.Abs(mov) >= deadzone)
            {
                //Set animation to walking
                anim.SetBool("walking", true);
                // Ground movement replaces the velocity and zeroes its vertical part, so the jump
                // below must be added after this block or it would be wiped out.
                if (mov < 0)
                {
                    sprite.flipX = true;
                    body.velocity = new Vector2(-speed, 0);

                }
                else
                {
                    sprite.flipX = false;
                    body.velocity = new Vector2(speed, 0);
                }
            }
            else
            {
                anim.SetBool("walking", false);
                body.velocity = Vector2.zero;
            }

            if(Input.GetButton("Jump"))
            {
                body.velocity += Vector2.up*jumpSpeed;
            }

        }
        else
        {
            // In the air, input adds speed * airControl each frame instead of setting it; with
            // speed 5 and airControl 0.1 each frame adds 0.5 until the clamp below holds x within
            // -5 to 5.
            if (Mathf.Abs(mov) >= deadzone)
            {

                if (mov < 0)
                {
                    sprite.flipX = true;
                    body.velocity += new Vector2(-speed * airControl, 0);

                }
                else
                {
                    sprite.flipX = false;
                    body.velocity += new Vector2(speed * airControl, 0);
                }

                if (body.velocity.x > speed)
                {
                    body.velocity = new Vector2(speed, body.velocity.y);
                }
                else if (body.velocity.x < -speed)
                {
                    body.velocity = new Vector2(-speed, body.velocity.y);
                }
            }
        }



        anim.SetBool("grounded", grounded);
    }

    /// <summary>
    /// grounded changes only on contact with objects tagged floor.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (col.transform.tag == "floor")
        {
            grounded = true;
        }
    }
    private void OnCollisionExit2D(Collision2D col)
    {
        if (col.transform.tag == "floor")
        {
            grounded = false;
        }
    }
    /// <summary>
    /// Fires only on entry while the lights are already on; touching the picture earlier does
    /// nothing until the player leaves and enters again.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "picture" && lightsOn)
        {
            col.GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().PlayOneShot(click);
            triggerBoss = true;
        }
    }

    /// <summary>
    /// Runs each frame the player stays inside a trigger, so pressing Submit at the lightswitch
    /// turns the lights on, hides the flashlight and plays the switch's sound.
    /// </summary>
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "lightswitch" && Input.GetButtonDown("Submit"))
        {
            lightsOn = true;
            flashlight.enabled = false;
            col.GetComponent<AudioSource>().Play();
        }
    }
}
