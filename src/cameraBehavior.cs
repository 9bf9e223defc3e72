using UnityEngine;

/// <summary>
/// Places a chase camera around the kart in lookAt, which must carry a kartController and a
/// Rigidbody, and can render a horizontally mirrored view.
/// </summary>
public class cameraBehavior : MonoBehaviour
{
    public GameObject lookAt;
    public bool mirrored;
    private float desiredZOffset;
    private float realZ;

    void Start()
    {
        // Only switches mirroring on; a mirrored value set in the inspector stays true even when
        // this returns false.
        if (GameController.GetClassIsMirror())
        {
            mirrored = true;
        }
    }

    void OnPreCull()
    {
        if (mirrored)
        {
            // Resetting first keeps the scale below from compounding, which would otherwise flip
            // the image back and forth on each frame.
            GetComponent<Camera>().ResetWorldToCameraMatrix();
            GetComponent<Camera>().ResetProjectionMatrix();
            GetComponent<Camera>().projectionMatrix = GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
        }
    }

    void OnPreRender()
    {
        if (mirrored)
        {
            // The negative x scale reverses triangle winding, so culling is inverted while this
            // camera draws and restored after it.
            GL.invertCulling = true;
        }
    }

    void OnPostRender()
    {
        if (mirrored)
        {
            GL.invertCulling = false;
        }
    }

    void Update()
    {
        if (lookAt.GetComponent<kartController>().disabledTime == 0)
        {
            Quaternion rotation = lookAt.transform.rotation;
            Vector3 eulerAngles = rotation.eulerAngles;
            // Roll z near 0 gives |0-180| = 180, so the camera follows; a roll between 90 and 270
            // (upside down) detaches it.
            if (Mathf.Abs(eulerAngles.z - 180) > 90)
            {
                transform.parent = lookAt.transform;
                if (!lookAt.GetComponent<kartController>().finished)
                {
                    // For example, a wheelRotation of 32 gives 2; while drifting that becomes 0.4
                    // plus driftInside.
                    desiredZOffset = lookAt.GetComponent<kartController>().wheelRotation / 16;
                    if (lookAt.GetComponent<kartController>().driftInside != 0)
                    {
                        desiredZOffset *= 0.2f;
                        desiredZOffset += lookAt.GetComponent<kartController>().driftInside;
                    }
                    // Eases the sideways offset so steering does not jerk the camera.
                    realZ = Mathf.Lerp(realZ, desiredZOffset, Time.deltaTime * 5);
                    gameObject.transform.localPosition = new Vector3(9, 4, realZ);
                    if (lookAt.GetComponent<kartController>().lookBehindButton)
                    {
                        gameObject.transform.localPosition = new Vector3(-9, 4, -realZ);
                    }
                }
                else
                {
                    if (Time.frameCount % 250 == 5)
                    {
                        // Picks a new random spot only on frames where frameCount % 250 is 5.
                        gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(1f, 15f), UnityEngine.Random.Range(-10f, 10f));
                    }
                }
            }
            else
            {
                transform.parent = null;
                // Dividing by 1/deltaTime equals velocity*deltaTime, so the detached camera keeps
                // pace with the kart.
                gameObject.transform.position += lookAt.GetComponent<Rigidbody>().velocity / (1 / Time.deltaTime);
            }
        }
        else
        {
            transform.parent = null;
            gameObject.transform.position += lookAt.GetComponent<Rigidbody>().velocity / (1 / Time.deltaTime);
        }
        // Keeps the camera at least 0.2 units above the kart.
        if (transform.position.y <= lookAt.transform.position.y + 0.2f)
        {
            transform.position = new Vector3(transform.position.x, lookAt.transform.position.y + 0.2f, transform.position.z);
        }
        gameObject.transform.LookAt(lookAt.gameObject.transform.position);
        // The target field of view is 90 while BoostSeconds is at least 0.1, otherwise 60.
        float realBoostValue = Mathf.Sign(lookAt.GetComponent<kartController>().BoostSeconds);
        if (lookAt.GetComponent<kartController>().BoostSeconds < 0.1f)
        {
            realBoostValue = 0f;
        }
        GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60 + 30 * realBoostValue, Time.deltaTime);
    }
}
