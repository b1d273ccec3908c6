/*
 * Base for components that react to screen orientation through a static orient string shared by
 * every subclass. Each frame, Update runs Check, which picks Portrail or Landscape from the screen
 * size and calls OnUpdate; Update then sets orient to Portrail before calling the two handler
 * hooks. Awake sets ratio from RefY/RefX, for example 960/540 ≈ 1.78, and runs OnSetUp before
 * orient is assigned.
 */
using UnityEngine;

public class ResolutionManager : MonoBehaviour
{
    protected float ratio;

    public static string orient;
    protected string orientStart;

    [SerializeField]
    protected int RefX = 540;

    [SerializeField]
    protected int RefY = 960;

    void Awake()
    {
        ratio = (float)RefY / (float)RefX;
        OnSetUp();
        orient = "Portrail";
    }

    private void Start()
    {
        ratio = (float)RefY / (float)RefX;
    }

    public virtual void OnSetUp()
    {
    }

    void OnRectTransformDimensionsChange()
    {
    }

    public void Check()
    {
        // Width strictly below height gives Portrail; a square screen counts as Landscape.
        if (Screen.width < Screen.height)
        {
            orient = "Portrail";
        }
        else
        {
            orient = "Landscape";
        }

        OnUpdate();
    }

    public virtual void OnUpdate()
    {

    }

    public void Update()
    {
        Check();
        orient = "Portrail";
        OnHanleChangeViewGP();
        OnHandle();
    }

    public virtual void OnHandle()
    {
    }

    public virtual void OnHanleChangeViewGP()
    {
    }
}
