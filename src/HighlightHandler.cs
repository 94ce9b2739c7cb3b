using UnityEngine;

/// <summary>
/// Eases the highlight animator parameter toward 1 while the mouse is over this collider.
/// </summary>
public class HighlightHandler : MonoBehaviour
{
    private Animator highlighterAnimator;
    private bool isIn;
    // Start is called before the first frame update
    void Start()
    {
        highlighterAnimator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        var value = isIn == true ? 1 : 0;
        // 0.05s damping gives a short fade instead of an instant switch.
        highlighterAnimator.SetFloat("Highlight", value, 0.05f , Time.deltaTime);
    }

    /// <summary>
    /// Mouse events need a collider on this object.
    /// </summary>
    private void OnMouseEnter()
    {
        isIn = true;
    }
    private void OnMouseExit()
    {
        isIn = false;
    }
}
