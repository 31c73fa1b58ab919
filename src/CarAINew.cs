/*
 * Drives a half-transparent AI car from the player car's starting pose along iTweenPath routes
 * taken in turn, steering and pushing its two front-wheel rigidbodies each physics step. Start
 * positions the car and turns off collisions with the player car; selectPath and startAI then
 * begin a run after a one-second Delay. FixedUpdate steers toward the current node and moves to
 * the next one within 0.05 on both local axes. After a collision it reverses for 50 steps before
 * retrying. The run ends once the node index passes the end of the path, and g_TimeTaken then
 * records the level time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarAINew : MonoBehaviour {

    public List<iTweenPath> m_paths;
    private iTweenPath m_currentPath;
    private float m_fPercentage;
    private float m_fSpeed;
    private Vector3 [] m_pathToTravel;
    private Vector3 m_currentPoint;
    private Vector3 m_nextPoint;
    private bool m_bIsPaused;
    private bool m_bHasReachedDestination;
    private bool m_bIsStopped;

    GameObject FrontLeftWheel;
    GameObject FrontRightWheel;
    float initialRot;

	float m_MinVelocity=300f;
    float m_MaxVelocity=600f;
	float m_CurrentVelocity;
	float m_Velocity;
    float angle = 10f;
	
    public static float g_TimeTaken=0;

    // Use this for initialization
	void Start () {
        scaleAlpha(gameObject.GetComponent<tk2dSprite>(), 0.5f);
		// Picks a cruising speed uniformly between 300 and 600; for example, Random.value 0.25
		// gives 375.
		m_CurrentVelocity = m_MinVelocity + Random.value * (m_MaxVelocity - m_MinVelocity);
        
        Debug.Log("************************** m_velocity" + m_Velocity);
        g_TimeTaken = 0.0f;
        
        transform.position = GameObject.Find("Car").transform.position;

		transform.rotation = Quaternion.identity;
		transform.Rotate(new Vector3(0,0,1),GameObject.Find("Car").transform.rotation.eulerAngles.z);
        initialRot = transform.rotation.eulerAngles.z;
        m_bIsPaused = false;
        m_bHasReachedDestination = false;
        // Kept stopped until startAI at the end of Start clears the flag.
        m_bIsStopped = true;
        m_fSpeed = 1.0f;
        FrontLeftWheel = GameObject.Find("AI_LeftWheel");
        FrontRightWheel = GameObject.Find("AI_RightWheel");
        scaleAlpha(FrontLeftWheel.GetComponent<tk2dSprite>(), 0.5f);
        scaleAlpha(FrontRightWheel.GetComponent<tk2dSprite>(), 0.5f);
        // Runs after the wheels are found, since it reads their colliders.
        IgnoreCollision();
        selectPath();
        startAI();
    }

    void scaleAlpha(tk2dSprite _sprite, float _val)
    {
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, _sprite.color.a * _val);
    }

    /// <summary>
    /// Only the first three entries of aiCollider are filled and used: the body and the two front
    /// wheels. Each is ignored against the player car's five colliders, 15 pairs in all.
    /// </summary>
    void IgnoreCollision()
    {
        Collider[] aiCollider = new Collider[5];
        Collider[] carCollider = new Collider[5];

        aiCollider[0] = gameObject.collider;
        aiCollider[1] = FrontLeftWheel.collider;
        aiCollider[2] = FrontRightWheel.collider;

        GameObject tempCar = GameObject.Find("Car");

        carCollider[0] = tempCar.collider;
        carCollider[1] = GameObject.Find("LeftWheel").collider;
        carCollider[2] = GameObject.Find("Rear_Left").collider;
        carCollider[3] = GameObject.Find("Rear_Right").collider;
        carCollider[4] = GameObject.Find("RightWheel").collider;
        
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                Physics.IgnoreCollision(aiCollider[i], carCollider[j]);
            }
        }
    }

    public void selectPath()
    {

        Random.seed = (int)(Time.time);
        
        // Takes paths round-robin: pathCounter 0, 1, 2, 3 with 3 paths gives indexes 0, 1, 2, 0.
        // An empty m_paths makes the modulo throw.
        m_currentPath = m_paths[pathCounter++ % m_paths.Count];
        m_pathToTravel = m_currentPath.nodes.ToArray();
        m_fPercentage = 0;
        nextPointIndex = 0;
        
    }

    /// <summary>
    /// Restarts from the car's current position, aiming at the first node. Wheels are zeroed,
    /// reverse state is cleared, and Delay holds the car for one second.
    /// </summary>
    public void startAI()
    {
        nextPointIndex = 0;
        m_bIsPaused = false;
        m_bHasReachedDestination = false;
        m_bIsStopped = false;
        m_currentPoint = transform.position;
        m_nextPoint = GetNextPoint();
        ReSetCar();
        move_back_count = 0;
        StartCoroutine("Delay", 1.0f);
    }

    int nextPointIndex = 0;

    int pathCounter= 0;
    /// <summary>
    /// Returns Vector3.zero past the end but still advances nextPointIndex; FixedUpdate uses that
    /// overshoot to detect the finish.
    /// </summary>
    Vector3 GetNextPoint()
    {
        if (nextPointIndex < m_pathToTravel.Length)
        {
            return m_pathToTravel[nextPointIndex++];
        }
        else
        {
            nextPointIndex++;
            return Vector3.zero;
        }
    }
    Vector3 GetPointOnPath(float perc_)
    {
        return iTween.PointOnPath(m_pathToTravel, perc_);
    }

    /// <summary>
    /// Holds movement for the given seconds, then clears the pause flag, overriding any pauseAI or
    /// Pause call made meanwhile.
    /// </summary>
    IEnumerator Delay(float time)
    {
        m_bIsPaused = true;
        yield return new WaitForSeconds(time);
        m_bIsPaused = false;
    }

    public Transform temp;
    void FixedUpdate()
    {
        if (m_bIsPaused || m_bHasReachedDestination || m_bIsStopped)
        { return; }

        // Turns the car by -270 degrees only long enough for InverseTransformPoint to give the
        // target's offset in that turned frame, then restores it. pos.x picks the steering side,
        // and both axes feed the arrival test.
        transform.Rotate(new Vector3(0, 0, 1), -270);
        Vector3 pos = transform.InverseTransformPoint(m_nextPoint);
        transform.Rotate(new Vector3(0, 0, 1), 270);
        
        // Reverses for the remaining collision steps. When they run out a retry is counted, and
        // the third retry skips the current node, which also ends the run if that node was the
        // last.
        if (move_back_count > 0)
        {
            --move_back_count;
            if (move_back_count <= 0)
            {
                collisionWork = true;
                ++attempts;
                if (attempts >= 3)
                {
                    m_nextPoint = GetNextPoint();
                    attempts = 0;
                }
            }
            moveBack();
            return;
        }

        angle = Vector3.Angle(transform.right, m_nextPoint - m_currentPoint);

            // Turns of 45 degrees or more drop speed at once to 20 percent of cruising, so 500
            // becomes 100; otherwise speed returns to full. Steering uses the unclamped angle.
            if (angle>=45)
            {
                m_Velocity = m_CurrentVelocity *0.2f;
            }
            else 
            {
                m_Velocity = m_CurrentVelocity;
            }

        Debug.Log("---------back");
        if (pos.x > 0.05f) // RIGHT
        {
            turnLeft(angle);
        }

        if (pos.x < -0.05f) // LEFT
        {
            turnRight(angle);
        }

        moveFront();

        // Being within 0.05 on both axes counts as reaching the node, which resets the retry
        // count.
        if (Mathf.Abs(pos.y) <= 0.05f && Mathf.Abs(pos.x) <= 0.05f)
        {
            collisionWork = false;

            m_currentPoint = m_nextPoint;
            m_nextPoint = GetNextPoint();
            attempts = 0;
        }

        // With 4 nodes, the index reaches 4 when the last node is fetched and 5 only when the car
        // arrives there and asks for another, so the run ends at the final node.
        if (nextPointIndex > m_pathToTravel.Length)
        {
            m_bHasReachedDestination = true;
            // Measured from level load.
            g_TimeTaken = Time.timeSinceLevelLoad;
        }
        m_currentPoint = transform.position;
    }

    public void pauseAI()
    {
        m_bIsPaused = true; 
    }

    public void resumeAI()
    {
        m_bIsPaused = false;
    }

    public void stopAI()
    {
        m_bIsStopped = true;
    }

    void moveFront()
    {
        Debug.Log("moving front");
        // Speed is m_Velocity times the step time along the left wheel's -up axis; both wheels
        // take that direction.
        FrontLeftWheel.rigidbody.velocity = -FrontLeftWheel.transform.up* Time.deltaTime*m_Velocity;
        FrontRightWheel.rigidbody.velocity = -FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity;
    }

    void moveBack()
    {
        Debug.Log("moving back");
        // Half the forward speed, along +up.
        FrontLeftWheel.rigidbody.velocity = FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity / 2.0f;
        FrontRightWheel.rigidbody.velocity = FrontLeftWheel.transform.up * Time.deltaTime * m_Velocity / 2.0f;
    }

    void turnLeft(float val)
    {
        FrontLeftWheel.transform.localEulerAngles = new Vector3 (0f, 0f, val);
        FrontRightWheel.transform.localEulerAngles = new Vector3(0f, 0f, val);
    }

    void turnRight(float val)
    {
        FrontLeftWheel.transform.localEulerAngles = new Vector3(0f, 0f, -val);
        FrontRightWheel.transform.localEulerAngles = new Vector3(0f, 0f, -val);
    }

    void ReSetCar()
    {
        FrontLeftWheel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        FrontRightWheel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        FrontLeftWheel.rigidbody.velocity = Vector3.zero;
        FrontRightWheel.rigidbody.velocity = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
    }


    /// <summary>
    /// Always pauses; collName is not read here.
    /// </summary>
    public void Pause(string collName="")
    {
        Debug.Log("pause.......");
        
            m_bIsPaused = true;
    }

    public void Resume()
    {
        m_bIsPaused = false;
    }

    /// <summary>
    /// On leaving Level_1 or Level_2, sets the car's z by which side of the trigger's x it is on;
    /// for example, leaving Level_2 to its right gives -0.05.
    /// </summary>
    void OnTriggerExit(Collider coll)
    {
        Debug.Log("//////////////////////////////collided");
        if (coll.name == "Level_1")
        {
            if (transform.position.x < coll.transform.position.x)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -0.8f);
            }
        }

        if (coll.name == "Level_2")
        {
            if (transform.position.x > coll.transform.position.x)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -0.05f);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, transform.position.y, -0.55f);
            }
        }
    }

    /// <summary>
    /// Reverse-and-retry counters, shared by OnCollisionEnter and FixedUpdate.
    /// </summary>
    int move_back_count=0;
    int attempts = 0;
    bool collisionWork;


    /// <summary>
    /// Any contact that is not ignored zeroes wheel steering and velocities and starts 50 reverse
    /// steps; unlike startAI, there is no Delay hold.
    /// </summary>
    void OnCollisionEnter(Collision coll)
    {
        ReSetCar();
            move_back_count = 50;
    }
    void OnCollisionStay(Collision coll)
    {
    }
    void OnCollisionExit(Collision coll)
    {
            Debug.Log("Collision Exit.......");
    }
}
