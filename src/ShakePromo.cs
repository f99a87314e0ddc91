/*
 * Periodically rocks the object about its z axis. After cooldown seconds, Update tilts it one way,
 * swings it back past the start, and returns it to level, then restarts the timer. The state field
 * sequences these three phases. Each phase nudges the raw quaternion z component by speed times
 * frame time, not an Euler angle.
 */
using UnityEngine;

public class ShakePromo : MonoBehaviour
{
    public float speed = 1;
    public float cooldown = 6;

    private float counter = 0;
    private bool running;
    private int state = 0;
    private Quaternion rotation;

    void Start()
    {
        transform.rotation = Quaternion.identity;
        rotation = transform.rotation;
        state = 0;
        running = false;
        counter = 0;
    }

	void Update ()
    {
        counter = counter + Time.deltaTime;
        if(counter > cooldown && state == 0)
        {
            rotation = transform.rotation;
            rotation.z = rotation.z + speed*Time.deltaTime;

            if (rotation.eulerAngles.z > 14f)
            {
                state = 1;
            }
        }
        else if(state == 1)
        {
            rotation = transform.rotation;
            rotation.z = rotation.z - speed * Time.deltaTime;
            if (rotation.eulerAngles.z > 310 || rotation.eulerAngles.z < -50f)
            {
                state = 2;
            }
        }
        else if(state == 2)
        {
            rotation = transform.rotation;
            rotation.z = rotation.z + speed*Time.deltaTime; 
            // rotation.z is the quaternion component, so this passes once it climbs back to zero
            // or above.
            if(rotation.z < 180  && rotation.z >= 0){
                state = 0;
                counter = 0;
                rotation.z = 0;
            }
        }

        transform.rotation = rotation; ;
	}
}
