/*
 * Draws a row of progress points and moves the buy button and its price next to the first point
 * that is not complete.
 */
using UnityEngine;

using Dordevel;
using UnityEngine.UI;

public class HungarInnerLine : MonoBehaviour {
    public GameObject[] CompletePoints;
    public GameObject BuyButton;
    public GameObject BuyPrice;

   
    /// <summary>
    /// completed is how many points are complete; valid values are 0 to CompletePoints.Length.
    /// </summary>
    public void SetComplete(int completed, bool isPremium)
    {
        for (int i = 0; i < CompletePoints.Length; i++)
        {
            // Point i is shown only when more than i points are complete.
            CompletePoints[i].gameObject.SetActive(completed > i);
        }

        // When every point is complete, the buy button keeps its previous position.
        if (completed < CompletePoints.Length)
        {
            BuyButton.transform.position = CompletePoints[completed].transform.position;
        }


        Vector3 pos;
        // With 4 points, 3 complete puts the price at x -74; any other count uses 94. Premium adds
        // 40, so 94 becomes 134.
        if (completed == CompletePoints.Length - 1)
        {
            pos = new Vector3(-74.0f, -23.7f, 0);
        }
        else
        {
            pos = new Vector3(94.0f, -23.7f, 0);
        }

        if(isPremium)
        {
            pos.x += 40;
        }

        BuyPrice.transform.localPosition = pos;
    }
}
