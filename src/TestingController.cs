/*
 * On start, shows the first MarketScreen among this object's children, including inactive ones.
 */
using DG.Tweening;
using Simple_Utility_Template;
using UnityEngine;
using UnityEngine.UI;

public class TestingController : MonoBehaviour
{
    private void Start()
    {
        this.gameObject.GetComponentInChildren<MarketScreen>(true).Show();
    }



    // Update is called once per frame
    void Update()
    {

    }

    
}
