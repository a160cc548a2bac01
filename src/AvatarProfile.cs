/*
 * One avatar's index, name and price; the same index builds its PlayerPrefs purchase key and its
 * Resources sprite path, e.g. index 2 gives Avatars/Avatar2.
 */
using UnityEngine;

[System.Serializable]
public class AvatarProfile
{
    public int avatarIndex;
    public string avatarName;
    public int price;

    // Kept in PlayerPrefs, so a purchase lasts between sessions.
    public bool isPurchased
    {
        get { return PlayerPrefs.GetInt("AvatarPurchased" + avatarIndex, 0) == 1; }
        set { PlayerPrefs.SetInt("AvatarPurchased" + avatarIndex, value ? 1 : 0); }
    }

    public Sprite LoadAvatarSprite()
    {
        return Resources.Load<Sprite>("Avatars/Avatar" + avatarIndex);
    }
}
