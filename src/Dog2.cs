/*
 * Moves a dog with a Rigidbody that is tethered to a post, and runs its actions through a small
 * State enum. SetTarget clamps the requested point to the chain's reach and puts the dog into
 * WALK. While the state is WALK, Update pushes the body toward the target each frame. On arrival,
 * Stop drops to IDLE and may lay the dog down. Dig and OnBark act at once from WALK or IDLE, but
 * from GO_TO_SLEEP or SLEEP they call WakeUp and delay the action by two seconds. The
 * On...Finished methods and Stop return to GoToSleep, which lies down only when GlobalSettings
 * tiredness is at or below 0.45.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Dog2 : MonoBehaviour
{
    /// <summary>
    /// Anchor of the chain: SetTarget measures the dog's reach from this object's position.
    /// </summary>
    public GameObject post;
    public GameObject digDust;
    public float walkSpeed = 3.0f;
    public float runSpeed = 6.0f;
    /// <summary>
    /// Overwritten every WALK frame in Update from the walk/run blend, so the inspector value has
    /// no lasting effect.
    /// </summary>
    public float speed = 1f;
    public float rotationSpeed = 1f;
    Rigidbody rigidbody;

    Vector3 target = Vector3.zero;

    bool targetSet = false;

    Vector3 velocity = Vector3.zero;

    Vector3 inputAcceleration;

    enum State
    {
        IDLE,
        WALK,
        GO_TO_SLEEP,
        SLEEP,
        WAKE_UP,
        DIG,
    }

    State state = State.WALK;
    public VerletChain chainSystem;

    public Animator animator;

    /// <summary>
    /// Real time of the last chain sound, used by OnMoveStart to play it at most once per second.
    /// </summary>
    float lastChainSound;
    public void SetTarget(Vector3 target)
    {
        var delta = target - post.transform.position;

        var m = delta.magnitude;
        // Example: with lineLength 5 and a point 8 units from the post, delta is rescaled to
        // length 6, so the target lies one unit past the chain length.
        if (m > chainSystem.lineLength)
        {
            delta = delta.normalized * (chainSystem.lineLength + 1f);
            target = delta + post.transform.position;
        }

        var moveFrw = transform.forward;
        var dir = (target - transform.position).normalized;

        // Absolute XZ cross product of the facing and the new direction, i.e. the sine of the turn
        // angle. A point straight behind gives 0 and does not count as a sharp turn.
        var crossy = Mathf.Abs(moveFrw.x * dir.z - moveFrw.z * dir.x);

        this.target = target;

        if (!targetSet || crossy >= 0.9f)
        {
            OnMoveStart();
        }

        targetSet = true;
        rigidbody.useGravity = true;

        // Only SLEEP is moved to WAKE_UP here; a dog in GO_TO_SLEEP keeps that state, and Update
        // will not move it.
        if (state == State.SLEEP)
        {
            state = State.WAKE_UP;
            WakeUp();
        }
        // From WAKE_UP the dog waits for OnSleepFinished to set WALK.
        if (state == State.IDLE)
        {
            state = State.WALK;
        }
    }

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        // Gravity stays off until the first SetTarget.
        rigidbody.useGravity = false;
    }

    public void OnSleepFinished()
    {
        if (state == State.DIG)
        {
            return;
        }
        state = State.WALK;
    }

    /// <summary>
    /// Sets SLEEP directly, without firing any animator trigger.
    /// </summary>
    public void TiredSleep()
    {
        state = State.SLEEP;
    }

    /// <summary>
    /// Fires the Sleep trigger whatever the tiredness, but the state becomes GO_TO_SLEEP only when
    /// Stop's GoToSleep finds the dog sleepy.
    /// </summary>
    public void Sleep()
    {
        if (state == State.GO_TO_SLEEP || state == State.SLEEP)
        {
            return;
        }
        Stop();
        animator.SetTrigger("Sleep");
    }

    public void Die()
    {
        animator.SetTrigger("Sleep");
    }

    public void WakeUp()
    {
        animator.SetTrigger("WakeUp");
    }

    public void Drink(Puddle puddle)
    {
        // A sleeping dog wakes first, and the puddle advances two seconds later; otherwise it
        // advances at once.
        if (state == State.GO_TO_SLEEP || state == State.SLEEP)
        {
            WakeUp();
            StartCoroutine(DrinkCo(puddle));
        }
        else
        {
            puddle.NextState();
        }
    }

    IEnumerator DrinkCo(Puddle puddle)
    {
        yield return new WaitForSeconds(2f);
        puddle.NextState();
    }

    public void OnDrinkFinished()
    {
        GoToSleep();
    }

    public void Dig()
    {
        if (state == State.WALK || state == State.IDLE)
        {
            // Stop(false) leaves the state IDLE, so Update holds the body still while the dog
            // digs.
            Stop(false);
            StartCoroutine(DigCo());
            animator.SetTrigger("Dig");
        }
        else if(state == State.GO_TO_SLEEP || state == State.SLEEP)
        {
            WakeUp();
            StartCoroutine(DigCo2());
        }
    }

    IEnumerator DigCo2()
    {
        yield return new WaitForSeconds(2f);
        animator.SetTrigger("Dig");
        // Nested coroutine, so dust appears 2.5 s after Dig is called from sleep.
        yield return DigCo();
    }

    IEnumerator DigCo()
    {
        yield return new WaitForSeconds(0.5f);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/Dog/Dig", transform.position);

        digDust.SetActive(true);
    }

    public void OnDigFinished()
    {
        GoToSleep();
    }

    public void OnEatFinished()
    {
        GoToSleep();
    }

    public void Eat()
    {
        // Hides the dust that DigCo switched on.
        digDust.SetActive(false);

        animator.SetTrigger("Eat");
    }

    public void Nothing()
    {
        digDust.SetActive(false);

        animator.SetTrigger("Nothing");
    }

    private void Update()
    {
        if (state == State.IDLE)
        {
            // Pins the body every frame while it is idle.
            rigidbody.velocity = Vector3.zero;
        }
        
        if (state != State.WALK)
        {
            return;
        }

        // Example: tiredness 0.8 gives 0.3 / 0.5 = 0.6, so speed is 3 + 3 × 0.6 = 4.8 with the
        // defaults. Tiredness 0.55 gives 0.1, which the check below snaps to 0.
        var runBlend = Mathf.Max(0, GlobalSettings.instance.currentTiredness - 0.5f) / 0.5f;
        if (runBlend <= 0.1f)
        {
            runBlend = 0;
        }
        speed = walkSpeed + (runSpeed - walkSpeed) * runBlend;
        animator.SetFloat("RunBlend", runBlend);

        if (targetSet)
        {
            var delta = target - transform.position;
            delta.y = 0;
            var dis = delta.magnitude;

            // Arrival radius of 0.1 on the ground plane.
            if (dis > 0.1f)
            {
                delta.Normalize();
                var moveVelocity = delta * speed;

                // VelocityChange ignores mass, so horizontal velocity jumps straight to
                // moveVelocity. Zeroing y leaves gravity's vertical motion alone.
                var velocityChange = moveVelocity - rigidbody.velocity;
                velocityChange.y = 0;
                rigidbody.AddForce(velocityChange, ForceMode.VelocityChange);

                delta.y = 0;
                Rotate(delta.normalized);

                AnimatorRun();

                Game.instance.OnMoved(Time.deltaTime);
            }
            else
            {
                Stop();
            }
        }
    }
    public void OnBark()
    {
        // Same pattern as Dig, with the bark sound 1.75 s after the Bark trigger.
        if (state == State.WALK || state == State.IDLE)
        {
            Stop(false);
            animator.SetTrigger("Bark");
            StartCoroutine(BarkCo());
        }
        else if (state == State.GO_TO_SLEEP || state == State.SLEEP)
        {
            WakeUp();
            StartCoroutine(BarkCo2());
        }
    }

    IEnumerator BarkCo2()
    {
        yield return new WaitForSeconds(2f);
        animator.SetTrigger("Bark");
        yield return BarkCo();
    }

    IEnumerator BarkCo()
    {
        yield return new WaitForSeconds(1.75f);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/Dog/Burk", transform.position);
    }

    public void OnBarkFinished()
    {
        GoToSleep();
    }

    private void OnMoveStart()
    {
        // Also skipped when the target is closer than 0.4.
        if (lastChainSound + 1f < Time.realtimeSinceStartup)
        {
            var dis = (target - transform.position).magnitude;
            if (dis >= 0.4f)
            {
                lastChainSound = Time.realtimeSinceStartup;
                FMODUnity.RuntimeManager.PlayOneShot("event:/SFX/Dog/Chain", transform.position);
            }
        }
    }

    private void AnimatorRun()
    {
        animator.SetBool("Run", true);

        // Example: velocity 2.4 at speed 4.8 gives 0.5. The clamp keeps the playback rate between
        // 0.5 and 1.
        animator.speed = Mathf.Clamp(rigidbody.velocity.magnitude / speed, 0.5f, 1f);
    }

    private void Rotate(Vector3 forward)
    {
        RaycastHit hit;

        int layerMask = 1 << LayerMask.NameToLayer("Terrain");

        // Casts from 0.1 above the body down 3 units onto the Terrain layer; with no hit the
        // rotation is left unchanged.
        if (Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), Vector3.down, out hit, 3.0f, layerMask))
        {
            velocity.y = 0;

            Vector3 right = Vector3.Cross(hit.normal, forward);

            // The two cross products project forward onto the ground plane, so LookRotation faces
            // the move direction while tilting up along the ground normal.
            Vector3 up = Vector3.Cross(right, hit.normal);

            Quaternion targetRotation = Quaternion.LookRotation(up, hit.normal);
            
            rigidbody.rotation = Quaternion.Slerp(rigidbody.rotation, targetRotation, Time.deltaTime * rotationSpeed);
        }
    }
    private void Stop(bool canLieDown = true)
    {
        state = State.IDLE;
        velocity = Vector3.zero;

        // Cancels the current velocity in one step with an equal and opposite change.
        rigidbody.AddForce(-rigidbody.velocity, ForceMode.VelocityChange);
        rigidbody.angularVelocity = Vector3.zero;

        targetSet = false;
        animator.SetBool("Run", false);
        rigidbody.useGravity = false;

        if (canLieDown)
        {
            GoToSleep();
        }
    }

    private void GoToSleep()
    {
        // The state check keeps the Sleep trigger from firing again while the dog is already lying
        // down or asleep.
        if (IsSleepy() && state != State.GO_TO_SLEEP && state != State.SLEEP)
        {
            state = State.GO_TO_SLEEP;
            animator.SetTrigger("Sleep");
        }
    }

    public bool IsSleepy()
    {
        // A low tiredness value counts as sleepy, while values above 0.5 raise Update's run speed.
        return GlobalSettings.instance.currentTiredness <= 0.45f;
    }

    public void OnInput(Vector3 dv)
    {
        inputAcceleration = dv;

        inputAcceleration *= 0.15f;
    }

    /// <summary>
    /// Cancels the current velocity but keeps the state and target, so a dog in WALK speeds up
    /// again on the next Update.
    /// </summary>
    public void OnTouchEnded()
    {
        velocity = Vector3.zero;
        rigidbody.AddForce(-rigidbody.velocity, ForceMode.VelocityChange);
    }

    public void OnIdle()
    {

    }

}
