using UnityEngine;
using UnityEngine.SceneManagement;
public class MainMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void StartGame()
    {
        // Scene index 1 in the build settings is the game scene.
        SceneManager.LoadScene(1);
    }

    public void QuitGame()
    {
        // Has no effect in the editor.
        Application.Quit();
    }
}
