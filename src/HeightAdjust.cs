/*
 * Recalibrates the crawl height every frame while both controllers hold button two.
 */
using UnityEngine;

public class HeightAdjust : MonoBehaviour
{

    public VRTK.VRTK_ControllerEvents controllLeft, controllRight;
    void Update()
    {

        if (controllLeft.buttonTwoPressed && controllRight.buttonTwoPressed)
        {

            BabyParts.CrawlComponent.InitializeCrawlHeight();


        }
    }
}
