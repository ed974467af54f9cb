/*
 * Rotates the camera at rotateSpeed degrees per second. Pan yaws it about the world up axis and
 * pitch tilts it about its own x axis. Input comes either as one-frame pan/pitch values of -1 or
 * 1, or as held flags that the On/Off methods set and clear.
 */
using UnityEngine;

public class CameraRotateJD : MonoBehaviour
{
    Transform _myTransform;
    public float rotateSpeed = 50.0f;
    public int pitch;
    public int pan;
    public bool rotateCameraDown;
    public bool rotateCameraUp;
    public bool rotateCameraLeft;
    public bool rotateCameraRight;

    void Update()
    {
        // Only one direction applies per frame: left beats right, right beats up, and up beats
        // down.
        if (pan == -1 || rotateCameraLeft == true)
        {
            transform.Rotate(0, rotateSpeed * Time.deltaTime, 0, Space.World);
        }
        else if (pan == 1 || rotateCameraRight == true)
        {
            transform.Rotate(0, rotateSpeed * Time.deltaTime * -1, 0, Space.World);
        }
        else if (pitch == 1 || rotateCameraUp == true)
        {
            transform.Rotate(rotateSpeed * Time.deltaTime * -1, 0, 0, Space.Self);
        }
        else if (pitch == -1 || rotateCameraDown == true)
        {
            transform.Rotate(rotateSpeed * Time.deltaTime, 0, 0, Space.Self);
        }

        // pan and pitch are cleared after every frame, so they must be set again each frame to
        // keep rotating, while the flags hold until their Off method runs.
        pan = 0;
        pitch = 0;
    }

    void rotateDownOn()
    {
        rotateCameraDown = true;
    }

    void rotateDownOff()
    {
        rotateCameraDown = false;
    }

    void rotateUpOn()
    {
        rotateCameraUp = true;
    }

    void rotateUpOff()
    {
        rotateCameraUp = false;
    }

    void rotateLeftOn()
    {
        rotateCameraLeft = true;
    }

    void rotateLeftOff()
    {
        rotateCameraLeft = false;
    }

    void rotateRightOn()
    {
        rotateCameraRight = true;
    }

    void rotateRightOff()
    {
        rotateCameraRight = false;
    }
}
