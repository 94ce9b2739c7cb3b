/*
 * Two buttons set the main camera's local X rotation to 45 or 90 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoScene : MonoBehaviour
{
    public Button btn45, btn90;

    // Start is called before the first frame update
    void Start()
    {
        var camT = Camera.main.transform;
        btn45.onClick.AddListener(() =>
        {
            SetXRotation(camT, 45f);
        });

        btn90.onClick.AddListener(() =>
        {
            SetXRotation(camT, 90f);
        });
    }

    void SetXRotation(Transform t, float angle)
    {
        // Only X changes; the current Y and Z angles are kept.
        t.localEulerAngles = new Vector3(angle, t.localEulerAngles.y, t.localEulerAngles.z);
    }
}
