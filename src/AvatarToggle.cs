/*
 * Shows badge objects on an avatar entry with a precedence: current hides free and purchased, and
 * purchased hides free.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarToggle : MonoBehaviour
{
    // GameObjects references
	public GameObject freeBadge;
	public GameObject purchasedBadge;
    public GameObject currentBadge;

    public void SetFreeBadge(bool isFree)
    {
        freeBadge.SetActive(isFree);
    }


    public void SetPurchasedBadge(bool isPurchased)
    {
		purchasedBadge.SetActive(isPurchased);
        if (isPurchased)
        {
            freeBadge.SetActive(false);
        }
    }


    /// <summary>
    /// Passing false hides only the current badge; the others stay hidden until their own setters
    /// run again.
    /// </summary>
    public void SetCurrentBadge(bool isCurrent)
    {
        currentBadge.SetActive(isCurrent);
		if (isCurrent)
		{
			freeBadge.SetActive(false);
			purchasedBadge.SetActive(false);
		}
    }

}
