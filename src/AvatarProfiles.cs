using System.Collections.Generic;

/// <summary>
/// The avatars the player can choose, in the order of the profile chooser's toggles.
/// </summary>
[System.Serializable]
public class AvatarProfiles
{
    public List<AvatarProfile> profiles = new List<AvatarProfile>();
    public int affordableProfilesCount;

    /// <summary>
    /// The avatars not purchased yet whose price is within the player's coins. Also refreshes
    /// affordableProfilesCount.
    /// </summary>
    public List<AvatarProfile> GetAffordableProfiles()
    {
        var affordable = profiles.FindAll(p => !p.isPurchased && p.price <= GameManager.PlayerCoins);
        affordableProfilesCount = affordable.Count;
        return affordable;
    }
}
