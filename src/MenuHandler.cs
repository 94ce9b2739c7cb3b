/*
 * Escape toggles a menu panel and swaps it with the game GUI; the class also offers Resume and a
 * return to the first build scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuHandler : MonoBehaviour
{
    [SerializeField] private Transform guiTransform;
    [SerializeField] private Transform carrier;


    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The panel's own active flag decides the direction, so the two views always
            // alternate.
            if (!carrier.gameObject.activeSelf)
            {
                guiTransform.gameObject.SetActive(false);
                carrier.gameObject.SetActive(true);
            }
            else
            {
                guiTransform.gameObject.SetActive(true);
                carrier.gameObject.SetActive(false);
            }
        }

    }
    public void Quit()
    {
        SceneManager.LoadScene(0);
    }
    public void Resume()
    {
        guiTransform.gameObject.SetActive(true);
        carrier.gameObject.SetActive(false);

    }
}
