/*
 * On a left click, casts a ray from the mouse through this camera. The RTS camera follows the hit
 * object if it has targetsTag and otherwise clears its follow target.
 */
using UnityEngine;
using RTS_Cam;

[RequireComponent(typeof(RTS_Camera))]
public class TargetSelector : MonoBehaviour
{

    private RTS_Camera cam;
    private Camera camera;

    public string targetsTag;
    // Start is called before the first frame update
    void Start()
    {
        cam = this.gameObject.GetComponent<RTS_Camera>();
        camera = this.gameObject.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hitInfo;
            // A click that hits nothing leaves the current target unchanged.
            if(Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hitInfo))
            {
                if (hitInfo.transform.CompareTag(targetsTag))
                {
                    cam.SetTarget(hitInfo.transform);
                }
                else
                {
                    cam.ResetTarget();
                }
            }

            

        }
    }
}
